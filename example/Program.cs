// The host's part: builds the game's scene on the engine stand-in, as an Android phone, and runs its frames.
using System;
using UnityEngine;

public static class Example {
	public static void Run(float seconds) {
		// Steps the engine in fixed frames of 1/30 s while t stays under seconds, so game time
		// grows by about seconds, rounded up to whole frames.
		for (float t = 0; t < seconds; t += 1 / 30f) Engine.Frame(1 / 30f);
	}

	/// <summary>
	/// Mono clips at 44100 Hz whose sample count makes length come back as the seconds given, e.g.
	/// 0.25 s is 11025 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

	public static SoundManager Sounds() {
		var go = new GameObject("SoundManager");
		// Added before the SoundManager, so it is the object's first AudioSource; the tests read
		// this looping source as the moon ambience.
		go.AddComponent<AudioSource>().loop = true;
		var sm = go.AddComponent<SoundManager>();
		sm.buttonClick = Clip("buttonClick", 0.25f);
		sm.radio1 = Clip("radio1", 2);
		sm.radio2 = Clip("radio2", 2);
		sm.radio3 = Clip("radio3", 2);
		sm.radio4 = Clip("radio4", 2);
		sm.radio5 = Clip("radio5", 2);
		return sm;
	}

	/// <summary>
	/// Three buttons under the group, each with one child holding a Renderer, the layout the tests
	/// read highlights from.
	/// </summary>
	public static hudRadiobutton Radios(int selectedButton) {
		var radios = new GameObject("radios").AddComponent<hudRadiobutton>();
		radios.selectedButton = selectedButton;
		for (int i = 0; i < 3; i++) {
			var button = new GameObject("button" + i).transform;
			button.parent = radios.transform;
			var highlight = new GameObject("highlight");
			highlight.AddComponent<Renderer>();
			highlight.transform.parent = button;
		}
		return radios;
	}

	public static footPrintScript Footprint(Quaternion groundRotation) {
		// The ground's Collider acts as a plane through the origin facing its rotated up; the mark
		// sits one unit above it.
		new GameObject("ground").AddComponent<Collider>().transform.rotation = groundRotation;
		var mark = new GameObject("footprint");
		mark.AddComponent<Renderer>();
		mark.transform.position = new Vector3(0, 1, 0);
		return mark.AddComponent<footPrintScript>();
	}

	public static void Display(int widthPixels, int heightPixels, float xdpi, float ydpi) {
		var metrics = AndroidJavaObject.displayMetrics;
		// Density is xdpi over the 160 dpi baseline, e.g. 432 / 160 = 2.7.
		metrics["density"] = metrics["scaledDensity"] = xdpi / 160;
		metrics["densityDpi"] = (int)xdpi;
		metrics["heightPixels"] = heightPixels;
		metrics["widthPixels"] = widthPixels;
		metrics["xdpi"] = xdpi;
		metrics["ydpi"] = ydpi;
	}

	static void Main() {
		// A loopback address that answers a ping, so the manager reports a connection.
		GameManager.masterServerAddress = "127.0.0.1";
		Application.platform = RuntimePlatform.Android;
		// 1080 by 1920 pixels at 432 dpi is 2.5 by about 4.44 inches, a diagonal near 5.1, below
		// the 6 inches the tests treat as a tablet.
		Display(1080, 1920, 432, 432);
		// Platform and display are set first because the manager reads them when it is created.
		var gm = new GameObject("GameManager").AddComponent<GameManager>();
		Console.WriteLine($"# platform {gm.platform}, deviceType {gm.deviceType}, ppTest {gm.ppTest}, ppHudAnimationStyle {gm.ppHudAnimationStyle}, connectedToInternet {gm.connectedToInternet}");
		var sm = Sounds();
		var radios = Radios(0);
		var mark = Footprint(Quaternion.identity);
		// At least one frame, so every behaviour has run Start before the click.
		Run(0.1f);
		radios.click(radios.transform.GetChild(2).gameObject);
		Console.WriteLine("# selectedButton " + radios.selectedButton);
		sm.playSound("buttonClick", Vector3.zero, 1, 1, false, null);
		sm.playSoundEffects("moon", 0.8f, 1);
		mark.activate();
		var alpha = () => mark.GetComponent<Renderer>().material.color.a;
		Console.WriteLine("# footprint alpha after activate " + alpha());
		Run(1.1f);
		Console.WriteLine($"# moon volume after fade in {sm.soundSources[0].volume}, footprint alpha {alpha()}");
		sm.stopSoundEffects("moon");
		Run(0.6f);
		Console.WriteLine("# moon volume after fade out " + sm.soundSources[0].volume);
		// Toggles the style so each run saves a value different from the one it loaded.
		gm.ppHudAnimationStyle = gm.ppHudAnimationStyle == "alphaFade" ? "slide" : "alphaFade";
		gm.savePlayerPrefs();
		// Game time is now 0.1 + 1.1 + 0.6 + 10.5 = 12.3 s, past the footprint's 12 s
		// selfDestructTime.
		Run(10.5f);
		Console.WriteLine("# footprint alpha at 12.3 s " + alpha());
		Run(1.5f);
		Console.WriteLine($"# footprint active {mark.gameObject.activeSelf}, back in its pool {ObjectPoolManager.pool.Contains(mark.gameObject)}");
		// Fires OnApplicationQuit on the active behaviours and then destroys every object.
		Application.Quit();
	}
}
