// Plain stand-in for the Unity engine's input, screen, sound, effects, rendering and PlayerPrefs.
// Sounds are printed as "sound: <clip>"; PlayerPrefs are kept in PlayerPrefs.txt in the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>One pointer, "Fire1". The host presses and releases it; each shows for the next frame.</summary>
	public static class Input
	{
		static int downFrame = -1, upFrame = -1;

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// The button name is ignored here, so any name reads the one pointer; Unity reads the
		/// named button and rejects names it does not know.
		/// </summary>
		public static bool GetButtonDown(string button) { return downFrame == Time.frameCount; }
		public static bool GetButtonUp(string button) { return upFrame == Time.frameCount; }

		public static void Press(Vector3 at) { mousePosition = at; downFrame = Time.frameCount + 1; }
		public static void Release(Vector3 at) { mousePosition = at; upFrame = Time.frameCount + 1; }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		public void Play() { Console.WriteLine("sound: " + clip.name); }
		public void Stop() { Console.WriteLine("sound: " + clip.name + " stopped"); }
		public void PlayOneShot(AudioClip oneShot) { Console.WriteLine("sound: " + oneShot.name); }
	}

	public class ParticleSystem : Component
	{
		public float time;
	}

	public class Material : Object { }

	public class Renderer : Component
	{
		public Material material;
	}

	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values()
		{
			if (values == null)
				values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			return values;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values()[key] = value;
			// Every set rewrites the file at once, while Unity writes on Save or quit.
			File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
		}

		public static void DeleteAll()
		{
			values = new Dictionary<string, string>();
			File.Delete(file);
		}
	}
}
