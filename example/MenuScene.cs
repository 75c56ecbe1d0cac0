// The `menu` scene, built in code.
public static class MenuScene
{
	public static void Register()
	{
	}
}
