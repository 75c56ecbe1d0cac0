/// <summary>
/// App versions in release order; the number crosses the network and versions are compared by it.
/// </summary>
public enum EAppVersion
{
	V1_0_0 = 0,
	V1_0_1 = 1,
	V1_1_0 = 2,
	V1_1_1 = 3,
	V1_1_1_1 = 4,
	V2_0_0 = 5,
	NEW_VER = 6
}
