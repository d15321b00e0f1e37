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
}
