/// <summary>
/// An empty interface; implementing it requires no members.
/// </summary>
public interface IDOUISquareBuilder
{
}
