/*
 * Checks that DOAgarVersion accepts versions at or above a minimum set in its private field, given
 * as an enum, int or string.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class VersionTests
{
	[Fact]
	public void VersionsInsideTheBoundsAreAcceptedAndTheBundleReadsAsNewest()
	{
		Engine.Reset();
		var version = new GameObject("Version").AddComponent<DOAgarVersion>();
		Fields.Set(version, "_minVersion", EAppVersion.V1_1_0);

		Assert.True(version.CheckVersion(EAppVersion.V2_0_0));
		// The minimum itself passes, so the lower bound is inclusive.
		Assert.True(version.CheckVersion((int)EAppVersion.V1_1_0));
		Assert.False(version.CheckVersion(EAppVersion.V1_0_1));
		Assert.True(version.CheckVersion("2.0.3"));
		// The static and private current versions must both read NEW_VER.
		Assert.Equal(EAppVersion.NEW_VER, DOAgarVersion.curVersion);
		Assert.Equal(EAppVersion.NEW_VER, Fields.Get(version, "_curVersion"));
		Assert.Empty(Engine.Exceptions);
	}
}
