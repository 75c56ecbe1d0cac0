// The project's layer settings, in their plainest form: names and which layers meet.
using StandIn;

public static class Layers
{
	public const int Default = 0, Mine = 8, OtherPlayer = 9, PlayerBall = 10, SmallBall = 11, Enemy = 12,
		Trigger = 13, CircleTrigger = 14, BlackHole = 15;

	public static void Setup()
	{
		Engine.SetLayers(new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Mine", "OtherPlayer", "PlayerBall", "SmallBall", "Enemy", "Trigger", "CircleTrigger", "BlackHole" });
		for (int layer = 0; layer < 32; layer++)
		{
			Engine.SetLayerCollision(Enemy, layer, false);
			Engine.SetLayerCollision(BlackHole, layer, layer == CircleTrigger);
		}
		// A fantom circle and a fresh shot ball (PlayerBall) pass circles; they become Mine and SmallBall.
		Off(PlayerBall, Mine, OtherPlayer, PlayerBall, CircleTrigger);
		// Field bounds and item bodies (Default) keep circles in, not the sensors of things.
		Off(Default, PlayerBall, SmallBall, Trigger, CircleTrigger);
		Off(Trigger, Trigger, CircleTrigger);
		Off(CircleTrigger, CircleTrigger);
	}

	static void Off(int layer, params int[] others)
	{
		foreach (int other in others) Engine.SetLayerCollision(layer, other, false);
	}
}
