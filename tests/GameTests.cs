/*
 * Runs xUnit tests that build small scenes with Example's helpers and drive them frame by frame
 * through Engine. The constructor sends console output into a buffer so tests can search the log,
 * points PlayerPrefs at a new temporary file, sets the master server to loopback and the platform
 * to Linux. Dispose quits, which destroys every object, then deletes the prefs file. Several tests
 * call Application.Quit midway to drop the GameManager singleton, so the next read of
 * GameManager.instance makes a fresh manager from the stored prefs and the current platform and
 * display.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Example;

public class GameTests : IDisposable {
	readonly StringWriter log = new();

	public GameTests() {
		Console.SetOut(log);
		PlayerPrefs.path = Path.GetTempFileName();
		GameManager.masterServerAddress = "127.0.0.1";
		Application.platform = RuntimePlatform.LinuxPlayer;
	}

	public void Dispose() {
		Application.Quit();
		File.Delete(PlayerPrefs.path);
	}

	/// <summary>
	/// For each button under the group, in child order, whether the Renderer on its first child,
	/// the highlight, is enabled.
	/// </summary>
	static bool[] Highlights(hudRadiobutton radios) => radios.transform.Cast<Transform>().Select(b => b.GetChild(0).GetComponent<Renderer>().enabled).ToArray();

	[Fact]
	public void RadioGroupHighlightsTheClickedButton() {
		var radios = Radios(1);
		Run(0.1f);
		Assert.Equal(new[] { false, true, false }, Highlights(radios));
		radios.click(radios.transform.GetChild(2).gameObject);
		Assert.Equal(new[] { false, false, true }, Highlights(radios));
		Assert.Equal(2, radios.selectedButton);
	}

	[Fact]
	public void RadioGroupHidesAllForAnUnknownButton() {
		// Index 3 is past the three buttons Radios builds, so no highlight starts on; the second
		// click targets a highlight, not a button.
		var radios = Radios(3);
		Run(0.1f);
		Assert.Equal(new[] { false, false, false }, Highlights(radios));
		radios.click(radios.transform.GetChild(0).gameObject);
		radios.click(radios.transform.GetChild(1).GetChild(0).gameObject);
		Assert.Equal(new[] { false, false, false }, Highlights(radios));
		Assert.Equal(0, radios.selectedButton);
	}

	[Fact]
	public void StartFindsOrGeneratesTheManager() {
		// Set before AddComponent so the manager's Awake already sees Windows.
		Application.platform = RuntimePlatform.WindowsPlayer;
		var gm = new GameObject("GameManager").AddComponent<GameManager>();
		Assert.Same(gm, GameManager.instance);
		Assert.Equal("windows", gm.platform);
		Assert.Contains(">>>>>> Start game " + gm.gameName + " " + gm.gameVersion, log.ToString());
		Application.Quit();
		Application.platform = RuntimePlatform.LinuxPlayer;
		// With the manager destroyed, reading instance makes a new one on an object named
		// AManager, and the Linux platform reads as editor.
		Assert.Equal("AManager", GameManager.instance.name);
		Assert.Equal("editor", GameManager.instance.platform);
	}

	[Fact]
	public void PlayerPrefsAreStoredEncryptedAndReadBack() {
		var gm = GameManager.instance;
		// Only getting the instance has already stored this key, before any explicit save.
		Assert.True(PlayerPrefs.HasKey("HudAnimationStyle"));
		Assert.Equal("alphaFade", gm.ppHudAnimationStyle);
		gm.ppTest = 7;
		gm.ppHudAnimationStyle = "slide";
		gm.savePlayerPrefs();
		// The stored line holds the encrypted text and its check, never the plain value.
		Assert.DoesNotContain("slide", File.ReadAllText(PlayerPrefs.path));
		Application.Quit();
		Assert.Equal(7, GameManager.instance.ppTest);
		Assert.Equal("slide", GameManager.instance.ppHudAnimationStyle);
		Application.Quit();
		// Prefixing the stored value breaks its check, so the read falls back to the default
		// alphaFade.
		File.WriteAllText(PlayerPrefs.path, File.ReadAllText(PlayerPrefs.path).Replace("HudAnimationStyle=", "HudAnimationStyle=AAAA"));
		Assert.Equal("alphaFade", GameManager.instance.ppHudAnimationStyle);
	}

	[Fact]
	public void AndroidScreenOfSixInchesIsATablet() {
		Application.platform = RuntimePlatform.Android;
		// 360 / 100 = 3.6 and 960 / 200 = 4.8 inches, a diagonal of exactly 6, the smallest size
		// still called a tablet.
		Display(360, 960, 100, 200);
		var gm = GameManager.instance;
		Assert.Equal("android", gm.platform);
		Assert.Equal(3.6f, gm.displayWidthInches);
		Assert.Equal(4.8f, gm.displayHeightInches);
		Assert.Equal(6f, gm.displaySize);
		Assert.Equal("tablet", gm.deviceType);
		Application.Quit();
		// 359 / 100 = 3.59 inches gives a diagonal just under 6, so a phone.
		Display(359, 960, 100, 200);
		Assert.Equal("phone", GameManager.instance.deviceType);
	}

	[Fact]
	public void MasterServerAnswerDecidesTheConnection() {
		Assert.True(GameManager.instance.connectedToInternet);
		Assert.Contains("CONNECTED!", log.ToString());
		Application.Quit();
		GameManager.masterServerAddress = "no.master.server";
		var gm = GameManager.instance;
		gm.connectedToInternet = true;
		// A name that is not an IP address never finishes pinging, so the flag holds through 4.8 s
		// and is cleared by 5.2 s.
		Run(4.8f);
		Assert.True(gm.connectedToInternet);
		Run(0.4f);
		Assert.False(gm.connectedToInternet);
		Assert.Contains("NOT CONNECTED!", log.ToString());
	}

	[Fact]
	public void QuitLogsTheLevelAndResetsTheSingleton() {
		var gm = GameManager.instance;
		gm.gameLevel = "crater";
		Application.Quit();
		Assert.Contains(">>>>>> Quit game on level: crater", log.ToString());
		Assert.NotSame(gm, GameManager.instance);
	}

	[Fact]
	public void OneShotSoundPlaysAtTheManagerUntilItsClipEnds() {
		var sm = Sounds();
		sm.transform.position = new Vector3(1, 2, 3);
		// The temporary source is placed at the manager, not at the position passed in, as the
		// next assert checks.
		sm.playSound("buttonClick", Vector3.zero, 1.5f, 0.5f, false, null);
		var temp = Engine.objects.Find(o => o.name == "TempAudio");
		var source = temp.GetComponent<AudioSource>();
		Assert.Equal(sm.transform.position, temp.transform.position);
		Assert.Same(sm.buttonClick, source.clip);
		// The 0.25 s clip still plays at 0.2 s and its object is gone after 0.3 s.
		Run(0.2f);
		Assert.False(temp == null);
		Run(0.1f);
		Assert.True(temp == null);
	}

	[Fact]
	public void LoopingSoundStaysAndAParentGetsOnlyOne() {
		var sm = Sounds();
		var car = new GameObject("car").transform;
		sm.playSound("radio1", new Vector3(4, 0, 0), 1, 1, true, car);
		// The second looping request on the same parent adds nothing, so radio1 keeps playing.
		sm.playSound("radio2", new Vector3(4, 0, 0), 1, 1, true, car);
		Run(3);
		Assert.Single(car);
		Assert.Same(sm.radio1, car.Find("TempAudio").GetComponent<AudioSource>().clip);
	}

	[Fact]
	public void MoonAmbienceFadesInAndOut() {
		var sm = Sounds();
		var moon = sm.GetComponent<AudioSource>();
		Run(0.1f);
		sm.playSoundEffects("moon", 0.8f, 1);
		Assert.True(moon.isPlaying);
		Run(0.5f);
		// Halfway through the 1 s fade the volume is about half of 0.8; the tolerance absorbs
		// whole-frame steps.
		Assert.Equal(0.4f, moon.volume, 0.05f);
		Run(0.6f);
		sm.playSoundEffects("moon", 0.8f, 1);
		Assert.Equal(0.8f, moon.volume);
		sm.stopSoundEffects("moon");
		Run(0.6f);
		Assert.Equal(0, moon.volume);
		Assert.False(moon.isPlaying);
		// Stopping right after a start ends playback at once, without waiting for a fade.
		sm.playSoundEffects("moon", 0.8f, 1);
		Assert.True(moon.isPlaying);
		sm.stopSoundEffects("moon");
		Assert.False(moon.isPlaying);
	}

	[Fact]
	public void FootprintSettlesFadesAndReturnsToItsPool() {
		var mark = Footprint(Quaternion.identity);
		var renderer = mark.GetComponent<Renderer>();
		mark.activate();
		Assert.Equal(0.3f, renderer.material.color.a);
		// Placed one unit above the ground, the mark is moved to z -0.2 and starts at alpha 0.3.
		Assert.Equal(-0.2f, mark.transform.position.z, 0.001f);
		Run(0.4f);
		Assert.True(renderer.material.color.a >= 1);
		// At 11.9 s, still below selfDestructTime 12, the mark is active; by 13.4 s it is pooled.
		Run(11.5f);
		Assert.True(mark.gameObject.activeSelf);
		Run(1.5f);
		Assert.False(mark.gameObject.activeSelf);
		Assert.Contains(mark.gameObject, ObjectPoolManager.pool);
		mark.activate();
		mark.reset();
		Assert.Equal(12, mark.selfDestructTime);
		Assert.False(mark.isActive);
	}

	[Fact]
	public void FootprintTiltFollowsTheGroundNormal() {
		// Turning the ground 30 degrees about x gives a normal of about (0, 0.866, 0.5).
		var mark = Footprint(Quaternion.Euler(30, 0, 0));
		mark.activate();
		Assert.Equal(-0.5f, mark.transform.up.y, 0.02f);
		Assert.Equal(0.866f, mark.transform.up.z, 0.02f);
	}
}
