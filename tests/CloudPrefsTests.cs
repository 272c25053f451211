/*
 * Tests for CloudPrefs, which reads and writes player preferences either locally through
 * PlayerPrefs or through the phpPrefs dictionary once that holds fetched values. Writes made
 * before a fetch stay local, and they are still read from PlayerPrefs when the fetched values lack
 * the key. A cloud value beats the local one and is copied into PlayerPrefs only when it is read.
 * The local-only flag bypasses the dictionary entirely. The last test does a real round trip
 * through the prefs server started by Game.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class CloudPrefsTests : Game
{
	[Fact]
	public void TheCloudValueWinsAndIsCopiedIntoPlayerPrefs()
	{
		// No phpPrefs exists yet, so this value can only go to PlayerPrefs.
		CloudPrefs.SetInt("early", 1);
		new GameObject("phpPrefs").AddComponent<phpPrefs>();
		CloudPrefs.SetInt("beforeFetch", 2);
		// Adding the component does not fetch anything, so values stays null and the next set and
		// get stay local.
		Assert.Null(phpPrefs.values);
		Assert.Equal(2, CloudPrefs.GetInt("beforeFetch"));

		// The string "5" beats the local 1 and is read back as an int.
		phpPrefs.values = new Dictionary<string, object> { ["score"] = "5" };
		PlayerPrefs.SetInt("score", 1);
		Assert.Equal(5, CloudPrefs.GetInt("score"));
		Assert.Equal(5, PlayerPrefs.GetInt("score"));
		// "early" is absent from the cloud values, so the read falls back to PlayerPrefs.
		Assert.Equal(1, CloudPrefs.GetInt("early"));
		Assert.Equal(0, CloudPrefs.GetInt("missing"));
		Assert.Equal("", CloudPrefs.GetString("missing"));
		Assert.True(CloudPrefs.HasKey("score") && CloudPrefs.HasKey("early"));
		Assert.False(CloudPrefs.HasKey("missing"));

		// Increment changes only the cloud value, from 5 to 6, and leaves the copied PlayerPrefs
		// value at 5.
		CloudPrefs.Increment("score");
		Assert.Equal(6, phpPrefs.Get<int>("score"));
		Assert.Equal(5, PlayerPrefs.GetInt("score"));
		CloudPrefs.SetString("name", "x");
		Assert.Equal("x", phpPrefs.Get<string>("name"));
	}

	[Fact]
	public void LocalOnlyIgnoresTheCloud()
	{
		new GameObject("phpPrefs").AddComponent<phpPrefs>();
		phpPrefs.values = new Dictionary<string, object> { ["score"] = "5" };
		// The flag is set after the cloud values arrive, so it must hide values that already
		// exist.
		CloudPrefs.isLOCALONLY = true;
		Assert.Equal(0, CloudPrefs.GetInt("score"));
		Assert.False(CloudPrefs.HasKey("score"));
		CloudPrefs.SetInt("level1", 3);
		CloudPrefs.Increment("score");
		Assert.Equal(3, PlayerPrefs.GetInt("level1"));
		// Neither the write nor the increment touched the cloud dictionary.
		Assert.Equal(new Dictionary<string, object> { ["score"] = "5" }, phpPrefs.values);
	}

	[Fact]
	public void UnlockedLevelsRoundTripAndDefaultToLevelOne()
	{
		// With nothing stored, all 50 levels decode as -1, except index 1, which decodes as 0.
		int[] locked = new int[50];
		System.Array.Fill(locked, -1);
		locked[1] = 0;
		Assert.Equal(locked, CloudPrefs.decodeUNLOCKED());
		CloudPrefs.SetString("unlocked", "");
		Assert.Equal(locked, CloudPrefs.decodeUNLOCKED());

		CloudPrefs.encodeUNLOCKED(new[] { -1, 0, 3, -1 });
		// Here -1 is written as E and each other value as its digit, so four entries give four
		// characters.
		Assert.Equal("E03E", PlayerPrefs.GetString("unlocked"));
		Assert.Equal(new[] { -1, 0, 3, -1 }, CloudPrefs.decodeUNLOCKED());
	}

	[Fact]
	public void SyncedValuesComeBackFromTheServer()
	{
		new GameObject("phpPrefs").AddComponent<phpPrefs>().url = Scenes.PrefsUrl;
		int updates = 0;
		// The callback counts finished fetches, whether or not they succeed.
		CloudPrefs.updated = () => updates++;
		CloudPrefs.uID = "9001";
		new GameObject("cloud").AddComponent<CloudPrefs>();
		Until(() => updates == 1);
		Assert.True(phpPrefs.INSYNC);
		// The new user has nothing stored on the server yet.
		Assert.Empty(phpPrefs.values);

		CloudPrefs.SetInt("score", 9);
		CloudPrefs.SetString("name", "a b&c=d");
		CloudPrefs.doSync();
		// Gives the server time to store the sync before values are cleared.
		Thread.Sleep(500);
		// Clearing the values ensures the asserts below can only pass on values fetched again from
		// the server.
		phpPrefs.values = null;
		phpPrefs.istance.RetrieveData(9001);
		Until(() => updates == 2);
		Assert.Equal(9, CloudPrefs.GetInt("score"));
		// The space, ampersand and equals sign survive the round trip.
		Assert.Equal("a b&c=d", CloudPrefs.GetString("name"));

		// Nothing listens on port 1, so the fetch fails, still fires the callback, and leaves the
		// prefs out of sync.
		phpPrefs.istance.url = "http://127.0.0.1:1/prefs.php";
		phpPrefs.istance.RetrieveData(9001);
		Until(() => updates == 3);
		Assert.False(phpPrefs.INSYNC);
	}
}
