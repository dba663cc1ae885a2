// Stand-in for the Unity engine's platform layer: the phone's Application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum RuntimePlatform { Android }
	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		// The game's platform; its back key is Escape.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage
		{
			// The language comes from LANG here, and anything but Japanese reports English; Unity
			// reports the device's own language.
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English; }
		}

		// PERSISTENT_DATA_PATH chooses the folder; else one in the user's local data.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "giraffe");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// The address is only printed, where Unity opens it on the device.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		/// <summary>
		/// Quitting only raises a flag for the engine's loop, while Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { Engine.quit = true; }

		// As on the device, the file is written only at the end of the frame.
		public static void CaptureScreenshot(string filename)
		{
			Engine.frameEnd.Add(() => Write(filename));
		}

		// Writes a blank PNG of the screen's size.
		static void Write(string filename)
		{
			MemoryStream rows = new MemoryStream();
			using (ZLibStream z = new ZLibStream(rows, CompressionLevel.Optimal, true))
				z.Write(new byte[(Screen.width + 1) * Screen.height]);
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(persistentDataPath, filename))))
			{
				w.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				MemoryStream head = new MemoryStream();
				head.Write(Big(Screen.width)); head.Write(Big(Screen.height));
				head.Write(new byte[] { 8, 0, 0, 0, 0 });
				Chunk(w, "IHDR", head.ToArray());
				Chunk(w, "IDAT", rows.ToArray());
				Chunk(w, "IEND", new byte[0]);
			}
		}

		static byte[] Big(int n) { return new byte[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }; }

		static void Chunk(BinaryWriter w, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			w.Write(Big(data.Length));
			w.Write(body);
			w.Write(Big((int)~crc));
		}
	}

	// Values live in a file under persistentDataPath, written on Save and read at first use.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
						values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			}
			return values;
		}

		public static int GetInt(string key)
		{
			int n;
			return Values().ContainsKey(key) && int.TryParse(values[key], out n) ? n : 0;
		}

		public static string GetString(string key) { return Values().ContainsKey(key) ? values[key] : ""; }
		public static void SetInt(string key, int value) { Values()[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values()[key] = value; }
		public static void DeleteKey(string key) { Values().Remove(key); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values()) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(file, lines);
		}
	}
}
