using System.Linq;
using StandIn;
using UnityEngine;

// The single game as the player starts it: the client program, the menu, its single game button, stepped
// in-process.
class Match : ExampleRun
{
	// With the avatar flag_2; food and saws as given (none by default), no bonuses, a black hole only if asked.
	public Match(int food = 0, int saws = 0, bool blackHole = false)
	{
		Start(0.2f, "client");
		Engine.Command("click Menu/Skins/Flags/Items/Item_2");
		Engine.Step(2);
		Engine.Command("click Menu/Single");
		Engine.Step();
		// The scene is loaded, its generators not yet started.
		Fields.Set(Field.ballsGenerator, "_startCount", food);
		Fields.Set(Field.ballsGenerator, "_numberOfSaws", saws);
		Fields.Set(Field.ballsGenerator, "_maxBallsCount", food);
		if (!blackHole) Field.bhManager.CancelInvoke("_BlackHoleAppear");
		Field.bonusGenerator.CancelInvoke("Generate");
	}

	public static DOAgarGameField Field { get { return DOAgarGameField.i; } }
	public static DOAgarPlayerController Player { get { return DOAgarFFA.i.playerController; } }
	public static DOAgarPlayerCircle[] Circles { get { return Player.circles; } }
	public static DOAgarPlayerCircle Circle { get { return Player.circles[0]; } }

	// Steps until the first circle is there (the confirmation comes after 1 s).
	public DOAgarPlayerCircle Joined()
	{
		Engine.StepSeconds(1.1f);
		return Circle;
	}

	// Another player's controller in the single game (its first circle comes after 1 s).
	public static DOAgarPlayerController Other()
	{
		DOAgarPlayerController other = DOAgarFFA.i.CreatePlayer(new DOAgarPlayer.PlayerConfig());
		other.InitializePlayer(Network.player, true, new NetworkViewID[DOAgarGameConfig.i.maxCirclePerPlayer]);
		Fields.Set(other, "_playerID", "1");
		DOAgarFFA.i.AddPlayerController(Network.player, other);
		return other;
	}

	// Picks a bonus of that kind up from the generator, storing a charge or firing it at once.
	public static void PickUp(DOAgarPlayerCircle circle, DOAgarBonuses.Bonus kind, bool store)
	{
		Fields.Set(Player, "_pickupProbability", store ? 1f : 0f);
		Field.bonusGenerator.Generate();
		DOAgarBonus bonus = Under<DOAgarBonus>("Field/Bonuses").Last();
		bonus.Initialize(kind);
		Place(circle, bonus.transform.position.x, bonus.transform.position.y);
		Engine.Step(2);
	}

	public int Count(string line) { return _log.ToString().Split('\n').Count(l => l.StartsWith(line)); }

	public static int Roots(string name) { return Engine.Dump().Split('\n').Count(l => l.StartsWith(name + " ")); }

	public static T[] Under<T>(string path) where T : Component
	{
		GameObject go = Engine.Find(path);
		return Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).GetComponent<T>()).ToArray();
	}

	public static void Place(Component c, float x, float y)
	{
		c.transform.position = new Vector3(x, y, c.transform.position.z);
	}

	// A typed command, applied at the start of the next frame.
	public static void Do(string command, int frames = 1)
	{
		Engine.Command(command);
		Engine.Step(frames);
	}

	public static GameObject Ui(string path) { return Engine.Find("Players/" + Player.name + "/UI/" + path); }
}
