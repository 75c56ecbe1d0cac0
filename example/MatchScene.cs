// The `ffa` scene and the prefabs it instantiates, built in code.
public static class MatchScene
{
	public static void Register()
	{
	}
}
