/*
 * Saves a two-room DOAgarGameServerParametersList to a temporary file with Gartera.Yxml and loads
 * it back. It checks the first room's name, port and maxConnections and the second room's type.
 * The finally block deletes the file whether or not an assertion fails.
 */
using System.IO;
using Xunit;

public class RoomsFileTests
{
	[Fact]
	public void RoomsListSavedAndReadBackThroughYxml()
	{
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		var rooms = new DOAgarGameServerParametersList();
		rooms.list.Add(new DOAgarGameServerParameters("room1", "127.0.0.1", 54321, DOAgarGameServerParameters.Type.FFA) { maxConnections = 8 });
		rooms.list.Add(new DOAgarGameServerParameters("room2", "127.0.0.1", 54322, DOAgarGameServerParameters.Type.TEAM));
		try
		{
			Gartera.Yxml.SaveXml(path, rooms);
			var read = Gartera.Yxml.LoadXml<DOAgarGameServerParametersList>(path);

			Assert.Equal(2, read.list.Count);
			Assert.Equal("room1", read.list[0].name);
			Assert.Equal(54321, read.list[0].port);
			Assert.Equal(8, read.list[0].maxConnections);
			Assert.Equal(DOAgarGameServerParameters.Type.TEAM, read.list[1].type);
		}
		finally
		{
			File.Delete(path);
		}
	}
}
