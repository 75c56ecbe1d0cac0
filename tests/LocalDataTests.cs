/*
 * Checks that DOAgarLocalData writes its serialized defaults to PlayerPrefs on a first run and
 * reads the saved values back on a later run. Each test instance gets its own temporary
 * preferences file. Restart resets the Engine and points PlayerPrefs at that same file, so values
 * saved before it survive as if from an earlier run. NewData sets the private _nickname and
 * _showNet fields, which act as the defaults, before Initialize is called.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

public class LocalDataTests : IDisposable
{
	readonly string _prefs = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	public LocalDataTests() { Restart(); }
	public void Dispose() { File.Delete(_prefs); }

	// A new start of the program on the same preferences file.
	void Restart()
	{
		Engine.Reset();
		Engine.PlayerPrefsPath = _prefs;
	}

	static DOAgarLocalData NewData(string nickname, bool showNet)
	{
		var data = new GameObject("Data").AddComponent<DOAgarLocalData>();
		Fields.Set(data, "_nickname", nickname);
		Fields.Set(data, "_showNet", showNet);
		return data;
	}

	[Fact]
	public void FirstRunWritesTheDefaultsAndALaterRunReadsThemBack()
	{
		DOAgarLocalData first = NewData("Bob", true);
		first.Initialize();
		Assert.True(first.isFirstRun);
		Assert.Equal("Bob", PlayerPrefs.GetString("Nickname"));
		Assert.Equal(1, PlayerPrefs.GetInt("ShowNet"));
		Assert.True(PlayerPrefs.HasKey("AvatarType"));

		Restart();
		DOAgarLocalData later = NewData("Guest", false);
		later.Initialize();
		Assert.False(later.isFirstRun);
		Assert.Equal("Bob", later.nickname);
		Assert.True(later.showNet);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AMissingKeyKeepsTheSerializedDefault()
	{
		// Only IsFirstRun and ShowNet are saved, so Nickname is missing and the serialized "Guest"
		// has to stay.
		PlayerPrefs.SetInt("IsFirstRun", 1);
		PlayerPrefs.SetInt("ShowNet", 1);
		Restart();
		DOAgarLocalData data = NewData("Guest", false);
		data.Initialize();
		Assert.False(data.isFirstRun);
		Assert.True(data.showNet);
		Assert.Equal("Guest", data.nickname);
	}
}
