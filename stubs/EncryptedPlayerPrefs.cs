// Replacement for the EncryptedPlayerPrefs script: values kept in PlayerPrefs encrypted, each with a check made from keys.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs {
	public static string[] keys;

	static byte[] Hash(string text) => SHA256.HashData(Encoding.UTF8.GetBytes(text + "|" + string.Join("|", keys)));

	static byte[] Crypt(string key, byte[] data) {
		var pad = Hash(key);
		for (int i = 0; i < data.Length; i++) data[i] ^= pad[i % pad.Length];
		return data;
	}

	static string Check(string key, string value) => Convert.ToBase64String(Hash(key + ":" + value));

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, Convert.ToBase64String(Crypt(key, Encoding.UTF8.GetBytes(value))) + ":" + Check(key, value));
	}

	public static string GetString(string key, string defaultValue) {
		var stored = PlayerPrefs.GetString(key, "").Split(':');
		try {
			var value = Encoding.UTF8.GetString(Crypt(key, Convert.FromBase64String(stored[0])));
			if (stored[1] == Check(key, value)) return value;
		}
		catch (Exception) {}
		return defaultValue;
	}

	public static void SetInt(string key, int value) => SetString(key, value.ToString());

	public static int GetInt(string key, int defaultValue) => int.TryParse(GetString(key, null), out var v) ? v : defaultValue;
}
