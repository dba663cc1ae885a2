using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the scene that the start builds, from the clean state that a new process has, with the
// start's own commands.
public class Play
{
	protected string lang = "en_US.UTF-8";
	protected int width = 480, height = 800;
	protected Manager m;
	protected string folder;

	// The game's static fields as a new process has them.
	static Dictionary<FieldInfo, object> clean = typeof(Data).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));

	static object Copy(object value) { return value is Array ? ((Array)value).Clone() : value; }

	protected GiraffeManager gm { get { return m.game_main.gm; } }
	protected GiraffeMain main { get { return gm.giraffe; } }

	// A saved game: key, value pairs; the ten foods' charge times have passed unless given.
	protected Manager Launch(params object[] saved)
	{
		folder = Directory.CreateTempSubdirectory("giraffe").FullName;
		for (int i = 0; i < GiraffeManager.TWEET_GIRAFFE_ID; i++) saved = new object[] { "FOOD_CHARGE_TIME_" + i, "1", "FOOD_CHARGE_LIMIT_" + i, "1" }.Concat(saved).ToArray();
		return Relaunch(saved);
	}

	protected Manager Relaunch(params object[] saved)
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		Environment.SetEnvironmentVariable("LANG", lang);
		Engine.Reset();
		foreach (FieldInfo f in clean.Keys) f.SetValue(null, Copy(clean[f]));
		for (int i = 0; i < saved.Length; i += 2)
		{
			if (saved[i + 1] is int) PlayerPrefs.SetInt((string)saved[i], (int)saved[i + 1]);
			else PlayerPrefs.SetString((string)saved[i], (string)saved[i + 1]);
		}
		PlayerPrefs.Save();
		m = Program.Build(width, height);
		return m;
	}

	// Runs the start's commands and returns what they print.
	protected string Do(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { foreach (string c in commands) Program.Command(c); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	protected string Look() { return Do("look"); }

	// What the prefs file holds for a key.
	protected string Saved(string key)
	{
		string line = File.ReadAllLines(Path.Combine(folder, "PlayerPrefs.txt")).FirstOrDefault(l => l.StartsWith(key + "="));
		return line == null ? null : line.Substring(key.Length + 1);
	}

	// Runs frames until the condition holds; fails past the time given.
	protected void Until(Func<bool> condition, float seconds)
	{
		for (float t = 0; !condition(); t += 0.05f)
		{
			Assert.True(t < seconds, "timed out");
			Do("wait 0.05");
		}
	}

	// Touches a food at the pixel that look gives for it, once no other food stands before it.
	protected string Touch(int id)
	{
		string[] w = null;
		Until(() => {
			w = Look().Split('\n').First(l => l.StartsWith("giraffe " + id + " ")).Trim().Split(' ');
			GameObject hit = m.game_main.GetRaycastObj(Camera.main, new Vector2(int.Parse(w[w.Length - 2]), int.Parse(w[w.Length - 1])));
			return hit != null && hit.transform.parent == gm.foods[id].transform;
		}, 10);
		return Do("touch " + w[w.Length - 2] + " " + w[w.Length - 1]);
	}

	// Touches a food and waits until it lies down.
	protected Giraffe Down(int id)
	{
		Until(() => gm.food_state[id] == GiraffeManager.FOOD_STATE.ENABLE, 1);
		Touch(id);
		Until(() => gm.food_state[id] == GiraffeManager.FOOD_STATE.DOWN, 5);
		Until(() => main.state != Giraffe.STATE.ATTACK, 3);
		return gm.foods[id];
	}

	// Touches a downed food and waits until it is eaten.
	protected void Eat(int id)
	{
		Touch(id);
		Until(() => gm.food_state[id] == GiraffeManager.FOOD_STATE.CHARGE, 5);
	}
}
