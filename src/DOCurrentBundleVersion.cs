/// <summary>
/// Build version string, looked up by DOAgarVersion to get the current EAppVersion.
/// </summary>
public static class DOCurrentBundleVersion
{
	public static readonly string version = "2.0.3";
}
