// Stand-in for the LeanTween tweening library: linear value tweens over game time, handed on by SendMessage.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour {
	static LeanTween runner;
	readonly List<(GameObject go, string method, float from, float to, float time, float start)> tweens = new();

	public static void value(GameObject gameObject, string callOnUpdate, float from, float to, float time) {
		if (!runner) runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
		runner.tweens.Add((gameObject, callOnUpdate, from, to, time, Time.time));
	}

	void Update() {
		foreach (var t in tweens.ToArray()) {
			float k = System.Math.Min(1, (Time.time - t.start) / t.time);
			if (t.go) t.go.SendMessage(t.method, t.from + (t.to - t.from) * k);
			if (k == 1 || !t.go) tweens.Remove(t);
		}
	}
}
