/// <summary>
/// Three named values, OK, VER_OK and VER_FAILED; OK is zero.
/// </summary>
public enum EConnectionCode
{
	OK,
	VER_OK,
	VER_FAILED
}
