// Small replacement for the Anti-Cheat Toolkit's obscured types: values are kept XORed with a key,
// and ObscuredPrefs keeps them XORed and in Base64 in PlayerPrefs, so neither memory nor the prefs
// file holds them plain. Written from the scripts' calls.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		static int cryptoKey = 444444;
		int currentKey, hiddenValue;

		/// <summary>Values made after this call are hidden with the new key.</summary>
		public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt { currentKey = cryptoKey, hiddenValue = value ^ cryptoKey }; }
		public static implicit operator int(ObscuredInt value) { return value.hiddenValue ^ value.currentKey; }

		public override string ToString() { return ((int)this).ToString(); }
	}

	public struct ObscuredBool
	{
		const byte cryptoKey = 215;
		byte currentKey, hiddenValue;

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { currentKey = cryptoKey, hiddenValue = (byte)((value ? 1 : 0) ^ cryptoKey) }; }
		public static implicit operator bool(ObscuredBool value) { return (value.hiddenValue ^ value.currentKey) != 0; }
	}

	public static class ObscuredPrefs
	{
		/// <summary>A mask made from the key's name, the same in every run.</summary>
		static int Mask(string key)
		{
			int mask = 17;
			foreach (char c in key) mask = mask * 31 + c;
			return mask;
		}

		static string Hide(string key, int value) { return Convert.ToBase64String(BitConverter.GetBytes(value ^ Mask(key))); }

		static int Read(string key, string hidden) { return BitConverter.ToInt32(Convert.FromBase64String(hidden), 0) ^ Mask(key); }

		public static int GetInt(string key, int defaultValue)
		{
			string hidden = PlayerPrefs.GetString(key, null);
			return hidden == null ? defaultValue : Read(key, hidden);
		}

		public static void SetInt(string key, int value) { PlayerPrefs.SetString(key, Hide(key, value)); }
		public static bool GetBool(string key, bool defaultValue) { return GetInt(key, defaultValue ? 1 : 0) != 0; }
		public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }
	}
}
