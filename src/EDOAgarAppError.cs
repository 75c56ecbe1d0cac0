/// <summary>
/// Two values: NONE, which is zero and the default, and FULL_ROOM.
/// </summary>
public enum EDOAgarAppError
{
	NONE,
	FULL_ROOM
}
