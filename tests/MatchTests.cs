/*
 * Drives single-player matches built by Match through Engine steps and input command strings
 * passed to Match.Do. It checks circle weights, positions, layers and UI texts against the game's
 * rules. Each test owns its Match in a using declaration, so the match is disposed when the test
 * ends. Many tests finish by asserting that Engine.Exceptions is empty, so any exception collected
 * there during the steps fails them.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Bonus = DOAgarBonuses.Bonus;

// Jobs 11-18, 20 and 21 in the single game, and the rules they rest on.
public class MatchTests
{
	/// <summary>
	/// Finds a UI object through Match.Ui and returns the string on its Text component.
	/// </summary>
	static string Text(string path) { return Match.Ui(path).GetComponent<Text>().text; }
	/// <summary>
	/// Drops z so that distances are measured in the play plane only.
	/// </summary>
	static Vector3 Flat(Vector3 v) { return new Vector3(v.x, v.y, 0); }

	[Fact]
	public void JoiningShowsWaitingDotsThenTheFirstCircleWithStartWeightNameAndAvatar()
	{
		using var m = new Match();
		// At 0.6 s, before the join is confirmed, the Sync panel shows dots and the player has no
		// circle yet.
		Engine.StepSeconds(0.6f);
		Assert.True(Match.Ui("Sync").activeInHierarchy);
		Assert.StartsWith(".", Text("Sync"));
		Assert.Equal(0, Match.Player.circlesNumber);

		DOAgarPlayerCircle circle = m.Joined();
		Engine.StepSeconds(0.5f);
		Assert.False(Match.Ui("Sync").activeInHierarchy);
		Assert.Single(Match.Circles);
		Assert.Equal(50, circle.weight);
		Assert.Equal("Player", Match.Player.name);
		Assert.Equal("Player", Engine.Find("Players/Player/Circles/Circle(Clone)/Face/Info/Name").GetComponent<Text>().text);
		Image avatar = Engine.Find("Players/Player/Circles/Circle(Clone)/Face/Info/Avatar").GetComponent<Image>();
		Assert.True(avatar.enabled);
		Assert.Equal("flag_2", avatar.sprite.name);
		Assert.Equal("50", Text("Score"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TwentySecondsWithoutTheConfirmationLeaveTheMatch()
	{
		using var m = new Match();
		Engine.Step();
		// Cancelling the scheduled _OnSuccessConnectionRPC invoke means the confirmation never
		// comes. Only the timeout can then end the wait: the player is still waiting at 19.5 s and
		// back in the menu by 21.5 s.
		Match.Player.CancelInvoke("_OnSuccessConnectionRPC");
		Engine.StepSeconds(19.5f);
		Assert.True(Match.Ui("Sync").activeInHierarchy);
		Engine.StepSeconds(2);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheJoystickMovesTheCircleTheCameraFollowsAndZoomChangesWithinLimits()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		Match.Place(circle, 0, 0);
		// Full right on the axis, then released: the circle ends 6 to 9 units right of the origin,
		// and the camera stays within 0.2 of it.
		Match.Do("axis 1 0", 50);
		Match.Do("axis 0 0");
		Assert.InRange(circle.transform.position.x, 6f, 9f);
		Assert.InRange(Match.Player.camera.transform.position.x, circle.transform.position.x - 0.2f, circle.transform.position.x + 0.2f);

		Engine.StepSeconds(1);
		float size = Match.Player.camera.orthographicSize;
		// After a second the camera settles at 8.5 to 9 for the start circle, and each zoom input
		// below must move it by more than 1.
		Assert.InRange(size, 8.5f, 9f);
		Match.Do("click Players/Player/UI/Controls/ZoomPlus", 60);
		Assert.True(Match.Player.camera.orthographicSize > size + 1);
		Match.Do("key KeypadMinus");
		Match.Do("key KeypadMinus", 60);
		Assert.True(Match.Player.camera.orthographicSize < size - 1);
		// The two touches start about 141 apart and end about 566 apart, a spread of four times,
		// which brings the size down to 2.1 to 2.3.
		Match.Do("touch 100 100 200 200");
		Match.Do("touch 0 0 400 400");
		Match.Do("touch none", 60);
		Assert.InRange(Match.Player.camera.orthographicSize, 2.1f, 2.3f);
		// Raising the weight to 2000 lifts the size to 3.4 to 3.6 within a second, so the size
		// still grows with weight after the pinch.
		circle.weight = 2000;
		Engine.StepSeconds(1);
		Assert.InRange(Match.Player.camera.orthographicSize, 3.4f, 3.6f);

		// A player made but not yet set up (as a room queues its joiners) keeps its camera's size and scale.
		Camera other = DOAgarFFA.i.CreatePlayer(new DOAgarPlayer.PlayerConfig()).camera;
		// Stepped twice so that per-frame code has run before the new camera's size and scale are
		// checked.
		Engine.Step(2);
		Assert.Equal(5, other.orthographicSize);
		Assert.Equal(new Vector3(1, 1, 1), other.transform.localScale);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FoodIsEatenForItsWeightAndTheScoreShowsTheBestWeightWhileBigCirclesDecay()
	{
		using var m = new Match(food: 1);
		DOAgarPlayerCircle circle = m.Joined();
		// Hidden (as a black hole hides it) while the generator fills up to a higher cap.
		circle.SetVisible(false);
		// With the cap at 2, a second of steps yields exactly two balls under Field/Food, and none
		// of them is eaten.
		Fields.Set(Match.Field.ballsGenerator, "_maxBallsCount", 2);
		Engine.StepSeconds(1);
		DOAgarBall[] food = Match.Under<DOAgarBall>("Field/Food");
		Assert.Equal(2, food.Length);

		// A cap of 0 stops refills, so the food count after eating is exact.
		Fields.Set(Match.Field.ballsGenerator, "_maxBallsCount", 0);
		circle.weight = 50;
		Match.Place(food[0], 0, 0);
		Match.Place(food[1], 10, 10);
		// The circle shares a spot with food[0], while food[1] is 10 units off on each axis. 0.3 s
		// later 50 + 10 = 60, so one food ball weighs 10.
		Match.Place(circle, 0, 0);
		circle.SetVisible(true);
		Engine.StepSeconds(0.3f);
		Assert.Equal(60, circle.weight);
		Assert.Single(Match.Under<DOAgarBall>("Field/Food"));
		Assert.Equal("60", Text("Score"));

		// The second ball is removed too, so only decay changes the weight below.
		Match.Field.ballsGenerator.DestroyBall(food[1].gameObject);
		Engine.Step();
		circle.weight = 1000;
		Engine.StepSeconds(1);
		// In a second 1000 drops to 985 to 995 while Score reads 998, not the current weight. A
		// weight of 150 keeps its value, so decay starts somewhere above 150.
		Assert.InRange(circle.weight, 985, 995);
		Assert.Equal("998", Text("Score"));
		circle.weight = 150;
		Engine.StepSeconds(1);
		Assert.Equal(150, circle.weight);
	}

	[Fact]
	public void SplitHalvesTheCircleAndThePartsMergeAfterTheUnionTime()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		circle.weight = 400;
		Match.Place(circle, -5, 0);
		// A short push to the right gives the circle a direction, and the split part follows it.
		Match.Do("axis 1 0");
		Match.Do("axis 0 0", 10);
		// Space splits 400 into halves of 199 to 200. While flying, both halves are on the
		// PlayerBall layer, and Union/Time counts 31 to 32 seconds to the merge.
		Match.Do("key Space", 10);
		Assert.Equal(2, Match.Circles.Length);
		Assert.All(Match.Circles, c => Assert.InRange(c.weight, 199, 200));
		Assert.All(Match.Circles, c => Assert.Equal(Layers.PlayerBall, c.gameObject.layer));
		Assert.InRange(float.Parse(Text("Union/Time")), 31, 32);

		Engine.StepSeconds(1);
		// The new part went the way the circle moved.
		Assert.InRange(Match.Circles[1].transform.position.x - Match.Circles[0].transform.position.x, 2, 10);
		Assert.InRange(Match.Circles[1].transform.position.y - Match.Circles[0].transform.position.y, -1, 1);
		// At 5 s both halves are back on Mine but still apart. By 35 s they are one circle, and
		// the range allows for up to 30 weight lost over that time.
		Engine.StepSeconds(4);
		Assert.All(Match.Circles, c => Assert.Equal(Layers.Mine, c.gameObject.layer));
		Assert.Equal(2, Match.Circles.Length);
		Engine.StepSeconds(30);
		Assert.Single(Match.Circles);
		Assert.InRange(Match.Circle.weight, 370, 400);
		Assert.Equal(Layers.Mine, Match.Circle.gameObject.layer);
		Assert.False(Match.Ui("Union").activeInHierarchy);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AShotBallFliesStopsAndIsEatenAndASawEatsOneAndIsPushed()
	{
		using var m = new Match(saws: 1);
		DOAgarPlayerCircle circle = m.Joined();
		DOAgarSaw saw = Match.Under<DOAgarSaw>("Field/Saws")[0];
		Match.Place(saw, 15, 15);
		Match.Place(circle, 0, 0);
		circle.weight = 400;
		// W shoots 120 of 400 and leaves 280. The ball flies on PlayerBall, and once it stops 3 to
		// 5 units away it turns SmallBall, which the circle eats back to 395 to 400.
		Match.Do("key W", 2);
		DOAgarPlayerBall ball = Engine.Find("ShotBall(Clone)").GetComponent<DOAgarPlayerBall>();
		Assert.InRange(circle.weight, 279, 280);
		Assert.InRange(ball.trigger.weight, 119, 121);
		Assert.Equal(Layers.PlayerBall, ball.trigger.gameObject.layer);
		Engine.StepSeconds(1);
		Vector3 stop = ball.transform.position;
		Assert.InRange(stop.magnitude, 3f, 5f);
		Assert.Equal(Layers.SmallBall, ball.trigger.gameObject.layer);
		Match.Place(circle, stop.x, stop.y);
		Engine.Step(2);
		Assert.True(ball == null);
		Assert.InRange(circle.weight, 395, 400);

		Match.Place(circle, 0, 0);
		Match.Do("key W", 2);
		ball = Engine.Find("ShotBall(Clone)").GetComponent<DOAgarPlayerBall>();
		// Half a unit right of the saw, the ball is taken by the saw within three steps, and the
		// saw moves toward negative x, away from the ball's side.
		Match.Place(ball, saw.transform.position.x + 0.5f, saw.transform.position.y);
		Engine.Step(3);
		Assert.True(ball == null);
		Assert.True(saw.GetComponent<Rigidbody2D>().velocity.x < 0);
	}

	[Fact]
	public void ASawCutsACircleHeavierThanItIntoParts()
	{
		using var m = new Match(saws: 1);
		DOAgarPlayerCircle circle = m.Joined();
		DOAgarSaw saw = Match.Under<DOAgarSaw>("Field/Saws")[0];
		Match.Place(saw, 0, 0);
		// An equal weight is not heavier than the saw, so no cut happens.
		circle.weight = saw.weight;
		Match.Place(circle, 0, 0);
		Engine.Step(2);
		Assert.Single(Match.Circles);

		// Moved off and stepped once, so the next placement on the saw is a new contact.
		Match.Place(circle, 10, 10);
		Engine.Step();
		circle.weight = 2000;
		Match.Place(circle, 0, 0);
		Engine.Step(2);
		// 2000 cut into the limit of 16 parts gives 2000 / 16 = 125 each, checked within 124 to
		// 126.
		Assert.Equal(16, Match.Circles.Length);
		Assert.All(Match.Circles, c => Assert.InRange(c.weight, 124, 126));

		// At the circle limit the circle loses weight instead and the saw is pushed.
		DOAgarPlayerCircle heavy = Match.Circles[0];
		Match.Place(heavy, 10, 10);
		Engine.Step();
		heavy.weight = 3000;
		// At 16 circles no new part can be made. Instead 3000 drops to 1900 to 1960 (1040 to 1100
		// lost), and the saw, hit from its right, moves left.
		Match.Place(heavy, 0.5f, 0);
		Engine.Step(2);
		Assert.Equal(16, Match.Circles.Length);
		Assert.InRange(heavy.weight, 1900, 1960);
		Assert.True(saw.GetComponent<Rigidbody2D>().velocity.x < 0);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void APickedBonusIsStoredOrFiredAtOnceAndSpeedAlwaysAppliesForAWhile()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		circle.weight = 1000;
		// Storing the bomb keeps the weight at 990 to 1000 and lights the Bomb button at alpha 1.
		Match.PickUp(circle, Bonus.BOMB, store: true);
		Assert.Empty(Match.Under<DOAgarBonus>("Field/Bonuses"));
		Assert.True(Match.Player.HasBonus(Bonus.BOMB));
		Assert.Equal(1, Match.Ui("Controls/Bomb").GetComponent<Image>().color.a);
		Assert.Equal("bomb", Match.Ui("ActiveBonus").GetComponent<Image>().sprite.name);
		Assert.InRange(circle.weight, 990, 1000);

		// Firing at once throws out 6 shot balls of 60, which is 360, so about 1000 becomes about
		// 640, checked as 630 to 645.
		Match.PickUp(circle, Bonus.BOMB, store: false);
		Assert.InRange(circle.weight, 630, 645);
		Assert.Equal(6, Match.Roots("ShotBall(Clone)"));

		// Light circles (below ignoreWeightSpeed) move at the start speed, plus the speed bonus.
		DOAgarGameConfig.i.ignoreWeightSpeed = 1000;
		// Speed is not stored even with store true. Its 1.2 is still there after 1 s and gone by 4
		// s.
		Match.PickUp(circle, Bonus.SPEED, store: true);
		Assert.False(Match.Player.HasBonus(Bonus.SPEED));
		Assert.Equal(1.2f, Match.Player.addSpeed);
		Assert.Equal("speed", Match.Ui("ActiveBonus").GetComponent<Image>().sprite.name);
		Engine.StepSeconds(1);
		Assert.Equal(DOAgarGameConfig.i.startSpeed + 1.2f, circle.speed);
		Engine.StepSeconds(3);
		Assert.Equal(0, Match.Player.addSpeed);

		// Two circles entering a bonus in one step take it once.
		Match.Player.SplitCircleIntoEqualParts(circle, 2, Vector2.zero);
		// Generate adds a bonus, taken as the last one under Field/Bonuses, and both halves are
		// put on its centre before two steps.
		Match.Field.bonusGenerator.Generate();
		Transform bonus = Match.Under<DOAgarBonus>("Field/Bonuses").Last().transform;
		Match.Place(Match.Circles[0], bonus.position.x, bonus.position.y);
		Match.Place(Match.Circles[1], bonus.position.x, bonus.position.y);
		Engine.Step(2);
		// The test expects _curNumber back at 0 after this single take.
		Assert.Equal(0, Fields.Get(Match.Field.bonusGenerator, "_curNumber"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheBombButtonPlacesABombThatCountsDownAndExplodesOnContact()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		circle.weight = 1000;
		Match.PickUp(circle, Bonus.BOMB, store: true);
		// Using the stored bomb dims the Bomb button to alpha 0.2 and drops a bomb at the circle's
		// x, whose timer then reads 19.
		Match.Do("click Players/Player/UI/Controls/Bomb", 30);
		Assert.False(Match.Player.HasBonus(Bonus.BOMB));
		Assert.Equal(0.2f, Match.Ui("Controls/Bomb").GetComponent<Image>().color.a, 3);
		DOAgarBomb bomb = Engine.Find("Bomb(Clone)").GetComponent<DOAgarBomb>();
		Assert.Equal("19", Engine.Find("Bomb(Clone)/Timer").GetComponent<Text>().text);
		Assert.Equal(circle.transform.position.x, bomb.transform.position.x);

		// Moved 10 away and stepped, so that coming back onto the bomb is a fresh contact.
		Match.Place(circle, bomb.transform.position.x + 10, 0);
		Engine.Step();
		float w = circle.weight;
		Match.Place(circle, bomb.transform.position.x, bomb.transform.position.y);
		Engine.Step(2);
		Assert.True(bomb == null);
		// Damage 4 at the centre: 0.6 of the weight is thrown out in balls of the least shot mass (60).
		int balls = (int)(0.6f * w / 60);
		Assert.Equal(balls, Match.Roots("ShotBall(Clone)"));
		Assert.InRange(circle.weight, w - 60 * balls - 3, w - 60 * balls);
	}

	[Fact]
	public void TheBombDamageFallsWithDistanceInsideItsRadius()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		circle.weight = 9000;
		// 9000 splits into three parts of 3000 before they are placed.
		Match.Player.SplitCircleIntoEqualParts(circle, 3, Vector2.zero);
		Engine.StepSeconds(1.2f);
		DOAgarPlayerCircle[] c = Match.Circles;
		Match.Place(c[0], 0, 0);
		Match.Place(c[1], 1, 0);
		// At 6, c[2] is outside the radius 2, so it serves as the unharmed weight to compare with.
		Match.Place(c[2], 6, 0);
		Match.Player.AddBonus(Bonus.BOMB);
		// AddBonus then DelayBomb place a bomb without the button, and Boom explodes it at once
		// instead of waiting out its timer.
		Match.Player.DelayBomb();
		DOAgarBomb bomb = Engine.Find("Bomb(Clone)").GetComponent<DOAgarBomb>();
		Match.Place(bomb, 0, 0);
		bomb.Boom();
		// The share thrown out is 0.8 * (1 - 1 / damage). Damage 4 at the centre gives 0.6, so
		// c[0] keeps 0.4 of c[2]'s weight.
		Assert.InRange(c[0].weight, 0.4f * c[2].weight - 1, 0.4f * c[2].weight + 1);
		// At 1 of the radius 2: damage 3 * (1 - 1 / 4) + 1 = 3.25, 0.8 of the weight it takes thrown out.
		float left = c[2].weight * (1 - 0.8f * (1 - 1 / 3.25f));
		// With c[2] at 3000: 1 - 1 / 3.25 = 0.692, times 0.8 gives 0.554 thrown out, leaving about
		// 1338.
		Assert.InRange(c[1].weight, left - 1, left + 1);
	}

	[Fact]
	public void TheSawButtonSendsASawAroundTheCircleForItsTime()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		Match.Place(circle, 0, 0);
		Match.PickUp(circle, Bonus.SAW, store: true);
		Match.Place(circle, 0, 0);
		Match.Do("click Players/Player/UI/Controls/Saw", 2);
		Assert.False(Match.Player.HasBonus(Bonus.SAW));
		Transform saw = Engine.Find("Players/Player/BonusSaw(Clone)").transform;
		Vector3 first = Flat(saw.position - circle.transform.position);
		Engine.StepSeconds(1);
		Vector3 now = Flat(saw.position - circle.transform.position);
		// The orbit radius is 0.9 plus 1.2 circle radii. A chord of 0.37 to 0.4 of the diameter in
		// one second means 2 * asin(0.37 to 0.4), about 43 to 47 degrees of arc per second.
		float distance = 0.9f + circle.Radius() * 1.2f;
		Assert.InRange(now.magnitude, distance - 0.01f, distance + 0.01f);
		Assert.InRange((now - first).magnitude, 2 * distance * 0.37f, 2 * distance * 0.4f);
		// The saw is gone 31 s after the click, so its time is under that.
		Engine.StepSeconds(30);
		Assert.True(saw == null);
	}

	[Fact]
	public void ThePizzaButtonPlacesAPizzaThatSplitsTheCircleTouchingIt()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		circle.weight = 1000;
		Match.PickUp(circle, Bonus.PIZZA, store: true);
		Match.Do("click Players/Player/UI/Controls/Pizza", 20);
		Assert.False(Match.Player.HasBonus(Bonus.PIZZA));
		Transform pizza = Engine.Find("Pizza(Clone)").transform;
		Assert.Single(Match.Circles);

		// The circle leaves the pizza for a step and comes back, so the touch is a new contact.
		// 1000 then splits into 8 parts of 125, checked as 120 to 125.
		Match.Place(circle, pizza.position.x + 10, 0);
		Engine.Step();
		Match.Place(circle, pizza.position.x, pizza.position.y);
		Engine.Step(2);
		Assert.True(pizza == null);
		Assert.Equal(8, Match.Circles.Length);
		Assert.All(Match.Circles, c => Assert.InRange(c.weight, 120, 125));
	}

	[Fact]
	public void ABonusTimerThatRunsOutGivesACharge()
	{
		using var m = new Match();
		m.Joined();
		// The Saw timer is about half full at 9 s. By 20 s all three bonuses are charged and the
		// fill is back at 0.
		Engine.StepSeconds(9);
		Assert.InRange(Match.Ui("Controls/Saw/Timer").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
		Assert.False(Match.Player.HasBonus(Bonus.SAW));
		Engine.StepSeconds(11);
		Assert.True(Match.Player.HasBonus(Bonus.BOMB) && Match.Player.HasBonus(Bonus.SAW) && Match.Player.HasBonus(Bonus.PIZZA));
		Assert.Equal(0, Match.Ui("Controls/Saw/Timer").GetComponent<Image>().fillAmount);
	}

	[Fact]
	public void AStoppedBonusTimerGivesNoChargeAndARestartedOneRunsAtItsPace()
	{
		using var m = new Match();
		m.Joined();
		// The bomb timer stays stopped. The saw timer is stopped and restarted, so 10 s later it
		// is again about half full and has not yet given a charge.
		Match.Ui("Controls/Bomb/Timer").GetComponent<DOUIImageTimer>().StopTimer();
		DOUIImageTimer saw = Match.Ui("Controls/Saw/Timer").GetComponent<DOUIImageTimer>();
		saw.StopTimer();
		saw.StartTimer();
		Engine.StepSeconds(10);
		Assert.False(Match.Player.HasBonus(Bonus.BOMB));
		Assert.InRange(Match.Ui("Controls/Saw/Timer").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
		Assert.False(Match.Player.HasBonus(Bonus.SAW));
	}

	[Fact]
	public void ABlackHoleSwallowsKeepingTheHeaviestHiddenShrinksAndShootsItOut()
	{
		using var m = new Match(blackHole: true);
		DOAgarPlayerCircle circle = m.Joined();
		circle.weight = 400;
		// 400 is split in two, then the parts are set to 300 and 100 so that the heavier one is
		// known.
		Match.Player.SplitCircleIntoEqualParts(circle, 2, Vector2.zero);
		DOAgarPlayerCircle light = Match.Circles[1];
		circle.weight = 300;
		light.weight = 100;
		// After 9 s exactly one black hole exists under Field/BlackHoles.
		Engine.StepSeconds(9);
		DOAgarBlackHole hole = Match.Under<DOAgarBlackHole>("Field/BlackHoles").Single();
		Match.Place(hole, 0, 0);
		Match.Place(circle, 6, 0);
		Match.Place(light, 6, 0);
		// Half a second at 6 units from the hole pulls the circle 0.5 to 1 unit closer.
		Engine.StepSeconds(0.5f);
		Assert.InRange(circle.transform.position.x, 5, 5.5f);
		Match.Place(circle, 0, 0);
		Match.Place(light, 0, 0);
		// On the hole the light part is destroyed. The heavy part remains the only circle,
		// inactive and with its Face turned off.
		Engine.Step(2);
		Assert.True(light == null);
		Assert.Single(Match.Circles);
		Assert.False(circle.isActive);
		Assert.False(Engine.Find("Players/Player/Circles/Circle(Clone)/Face").activeSelf);

		// 18.7 s later the hole is still there but has shrunk to a scale of 1 to 3.5. 0.8 s on, it
		// is gone and the circle is active again, and within 0.3 s the circle is flung more than 8
		// units from the centre.
		Engine.StepSeconds(18.7f);
		Assert.InRange(hole.transform.localScale.x, 1, 3.5f);
		Assert.False(circle.isActive);
		Engine.StepSeconds(0.8f);
		Assert.True(hole == null);
		Assert.True(circle.isActive);
		Engine.StepSeconds(0.3f);
		Assert.True(Flat(circle.transform.position).magnitude > 8);
	}

	[Fact]
	public void TheLeaderboardListsThePlayersByWeight()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		DOAgarPlayerController other = Match.Other();
		Engine.StepSeconds(1.1f);
		// The other player's name is set through its _SetNameRPC message, and weights of 300
		// against 100 decide the order. The panel has five rows: the unused ones are empty, and a
		// space comes before each rank.
		other.gameObject.SendMessage("_SetNameRPC", "Bot");
		Match.Place(other.circles[0], 10, 0);
		Match.Place(circle, -10, 0);
		other.circles[0].weight = 300;
		circle.weight = 100;
		Engine.StepSeconds(2);
		Text[] rows = Match.Under<Text>("Players/Player/UI/Top/FFA");
		Assert.Equal(new[] { " 1 Bot", " 2 Player", "", "", "" }, rows.Select(r => r.text));
		Assert.False(Engine.Find("Players/Player/UI/Top/Team").activeSelf);
	}

	[Fact]
	public void AnotherPlayersCircleIsEatenOnlyPastTheThreshold()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		DOAgarPlayerController other = Match.Other();
		Engine.StepSeconds(1.1f);
		DOAgarPlayerCircle prey = other.circles[0];
		circle.weight = 107;
		prey.weight = 100;
		// 107 against 100 (1.07 times) does not eat, so both circles remain. 110 (1.10 times) does
		// eat, and the eater gains the whole 100.
		Match.Place(circle, 0, 0);
		Match.Place(prey, 0.1f, 0);
		Engine.Step(2);
		Assert.Equal(2, Match.Under<DOAgarPlayerCircle>("Players/Player/Circles").Length + other.circlesNumber);
		circle.weight = 110;
		Engine.Step(2);
		Assert.True(prey == null);
		Assert.Equal(210, circle.weight);
	}

	[Fact]
	public void SplittingIntoEqualPartsStopsAtTheCircleLimitAndTheMinimumWeight()
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		circle.weight = 120;
		// Parts of 30 (four) or 40 (three) are not made, but two parts of 60 are, so a part weight
		// of 60 is allowed and 40 is not.
		Match.Player.SplitCircleIntoEqualParts(circle, 4, Vector2.zero);
		Assert.Equal(new float[] { 60, 60 }, Match.Circles.Select(c => c.weight));

		circle.weight = 1500;
		// Two circles exist from above. Splitting 1500 into 14 adds 13 new ones, 15 in all, each
		// about 107.
		Match.Player.SplitCircleIntoEqualParts(circle, 14, Vector2.zero);
		Assert.Equal(15, Match.Player.circlesNumber);
		// Only one more circle fits under the limit of 16, so this split is into two: 1500 / 14 /
		// 2 = 53.6.
		Match.Player.SplitCircleIntoEqualParts(circle, 4, Vector2.zero);
		Assert.Equal(16, Match.Player.circlesNumber);
		Assert.InRange(circle.weight, 53, 54);
		// At the limit a split makes nothing.
		Match.Player.SplitCircleIntoEqualParts(Match.Circles[1], 4, Vector2.zero);
		Assert.Equal(16, Match.Player.circlesNumber);

		// Two parts merge and a split follows in the same frame: the merged part's adapter is freed only at its
		// destroy, so no circle is made and no weight is lost.
		Engine.Step();
		Match.Circles[1].weight = 400;
		float total = Match.Circles.Sum(c => c.weight);
		Match.Player.Union(Match.Circles[1], Match.Circles[2]);
		Match.Player.SplitCircles();
		Assert.Equal(15, Match.Player.circlesNumber);
		Assert.InRange(Match.Circles.Sum(c => c.weight), total - 0.1f, total + 0.1f);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData("key Escape")]
	[InlineData("send FFA OnApplicationPause true")]
	[InlineData(null)]
	public void EscapePausingOrLosingTheLastCircleShowsGameOverReportsTheScoreAndLoadsTheMenu(string command)
	{
		using var m = new Match();
		DOAgarPlayerCircle circle = m.Joined();
		circle.weight = 180;
		Engine.StepSeconds(0.3f);
		// A null command stands for losing the last circle, done by destroying it directly.
		if (command != null) Match.Do(command);
		else circle.CallDestroy();
		Engine.Step();
		// Paused, the app leaves in that frame; otherwise game over shows for a second first.
		GameObject gameOver = Engine.Find("GameOver");
		Assert.True(command != null && command.Contains("Pause") ? gameOver == null : gameOver.activeSelf);
		Engine.StepSeconds(1.1f);
		// After 1.1 s the log counts show one interstitial check, one report of the score 180, and
		// two Load level: MENU lines.
		Assert.Equal(1, m.Count("CheckAndShowInterstitial cur: 0 TYPE: ADMOB"));
		Assert.Equal(1, m.Count("Social: score 180 reported to leaderboard BestScore"));
		Assert.Equal(2, m.Count("Load level: MENU"));
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
