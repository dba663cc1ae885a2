// The start: it does the engine's part. It builds the scene that the scripts expect (the engine's
// scene file is not written), registers the prefabs, runs Awake and Start, then reads commands
// from standard input, one a line, running frames at 60 a second while a command runs.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Builds the scene that the game scripts expect, then drives it from text commands. Build wires
/// objects and fields the way the scripts reach them and registers prefab builders. Each command
/// feeds Input or SendMessage, then advances whole frames through Engine.Frame. Look reports what
/// is on screen. Build must run before any command, since it resets the engine and starts the
/// behaviours.
/// </summary>
public static class Program
{
	/// <summary>
	/// One frame's time; every frame advances the engine by this same step.
	/// </summary>
	const float FRAME = 1 / 60f;
	// A player's run keeps real time; tests step the frames at once.
	public static bool real_time;

	public static void Main()
	{
		real_time = true;
		Build(480, 800);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Command(line);
	}

	// wait S, touch X Y, click CLASS METHOD, key NAME, look
	public static void Command(string line)
	{
		// Empty entries are dropped, so repeated spaces are harmless; a blank line gives an empty
		// array, and reading a[0] then throws into the catch below.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			// Seconds become frames: "wait 1.5" gives 1.5 * 60 = 90 frames, and "wait 0.005"
			// rounds 0.3 down to 0 frames. Invariant culture keeps the dot as the decimal sign.
			if (a[0] == "wait") Frames((int)Math.Round(float.Parse(a[1], CultureInfo.InvariantCulture) * 60));
			else if (a[0] == "touch")
			{
				// The press lasts one frame and is released at the same point, so scripts see a
				// down frame and then an up frame.
				Input.Set(true, new Vector3(int.Parse(a[1]), int.Parse(a[2]), 0), null);
				Frames(1);
				Input.Set(false, Input.mousePosition, null);
			}
			else if (a[0] == "click")
			{
				// As NGUI's button message does.
				Component c = (Component)UnityEngine.Object.FindObjectOfType(typeof(Manager).Assembly.GetType(a[1], true));
				// Type names resolve in the game's assembly, and an unknown name throws. Only a
				// component on an active object is found, and the first match is used.
				if (c == null) Console.WriteLine("no live " + a[1]);
				else c.gameObject.SendMessage(a[2]);
				// A frame runs even when no object was found.
				Frames(1);
			}
			else if (a[0] == "key")
			{
				// The key is held for one frame and released the next, and the mouse position is
				// kept. An unknown key name makes Enum.Parse throw.
				Input.Set(false, Input.mousePosition, Enum.Parse<KeyCode>(a[1]));
				Frames(1);
				Input.Set(false, Input.mousePosition, null);
				Frames(1);
			}
			else if (a[0] == "look") Console.Write(Look());
			else Console.WriteLine("commands: wait S, touch X Y, click CLASS METHOD, key NAME, look");
		}
		catch (Exception e) { Console.WriteLine(e.Message); }
	}

	/// <summary>
	/// Stops early if a script sets Engine.quit.
	/// </summary>
	static void Frames(int n)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 1; i <= n && !Engine.quit; i++)
		{
			Engine.Frame(FRAME);
			// Milliseconds by which frame i's due time, i / 60 s from the start, is still ahead of
			// the clock. For i = 3 it is due at 50 ms, so 20 ms elapsed means a 30 ms sleep. Late
			// frames do not sleep, so a slow stretch catches up instead of drifting.
			int ahead = (int)(i * FRAME * 1000 - clock.ElapsedMilliseconds);
			if (real_time && ahead > 0) Thread.Sleep(ahead);
		}
	}

	// What the screen shows: texts, UI sprites, giraffes with the pixel to touch them at, sounds.
	public static string Look()
	{
		StringBuilder s = new StringBuilder();
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
			if (t.text != "") s.AppendLine("text " + t.name + ": " + t.text.Replace("\n", " "));
		foreach (UISprite u in UnityEngine.Object.FindObjectsOfType(typeof(UISprite)))
			s.AppendLine("sprite " + u.spriteName + (u.color.a != 1 ? " (alpha " + u.color.a + ")" : ""));
		foreach (Giraffe g in UnityEngine.Object.FindObjectsOfType(typeof(Giraffe)))
		{
			// Hidden giraffes are left out.
			if (!g._sprite.renderer.enabled) continue;
			// Foods report their collider's position and the main giraffe its own. The pixel is
			// the screen centre plus the offset from the camera, divided by Camera.SCALE. With a
			// 480 x 800 screen and a giraffe level with the camera, that gives 240 400.
			Vector3 p = (g.cldr != null ? g.cldr : g.transform).position, c = Camera.main.transform.position;
			s.AppendLine("giraffe " + (g.cldr != null ? g._id.ToString() : "main") + " " + (g._sprite.Animation == null ? "-" : g._sprite.Animation.name) + " " + g.state
				+ " at " + Math.Round(Screen.width / 2f + (p.x - c.x) / Camera.SCALE) + " " + Math.Round(Screen.height / 2f + (p.y - c.y) / Camera.SCALE));
		}
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
			if (a.isPlaying) s.AppendLine("sound " + a.clip.name + " volume " + a.volume.ToString("0.0", CultureInfo.InvariantCulture));
		return s.ToString();
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x, float y)
	{
		GameObject o = new GameObject(name);
		if (parent != null) o.transform.parent = parent;
		o.transform.localPosition = new Vector3(x, y, 0);
		return o;
	}

	static T Add<T>(string name, Transform parent) where T : Component, new()
	{
		return Make(name, parent, 0, 0).AddComponent<T>();
	}

	/// <summary>
	/// The Renderer lets scripts reach the text through its renderer.
	/// </summary>
	static TextMesh Text(string name, Transform parent)
	{
		GameObject o = Make(name, parent, 0, 0);
		o.AddComponent<Renderer>();
		return o.AddComponent<TextMesh>();
	}

	// An icon with its "Background" sprite.
	static GameObject Icon(string name, Transform parent, float y, string sprite)
	{
		GameObject o = Make(name, parent, 0, y);
		// Scripts look the sprite up by the child name "Background".
		Add<UISprite>("Background", o.transform).spriteName = sprite;
		return o;
	}

	/// <summary>
	/// Look reads this Renderer's enabled flag to decide whether a giraffe is shown.
	/// </summary>
	static SsSprite Sprite(Transform parent)
	{
		SsSprite s = Add<SsSprite>("sprite", parent);
		s.gameObject.AddComponent<Renderer>();
		return s;
	}

	// The scene, wired as the scripts name its fields; returns its Manager.
	public static Manager Build(int width, int height)
	{
		// Resets first, so building again, as tests may, starts from an empty engine.
		Engine.Reset();
		Screen.width = width;
		Screen.height = height;
		Make("Main Camera", null, 0, 0).AddComponent<Camera>();

		Manager m = Add<Manager>("Manager", null);
		string[] icons = { "icon_giraffe", "icon_tweet", "screenshot", "tweet_spec" };
		// The icons sit at y 18, 16, 14 and 12. Their order matters: index 3 supplies tweet_spec
		// below.
		for (int i = 0; i < icons.Length; i++) m.icons[i] = Icon(icons[i], m.transform, 18 - i * 2, "");

		GameMain game = Add<GameMain>("GameMain", null);
		game.gameObject.AddComponent<AudioSource>();
		game.m = m;
		m.game_main = game;
		game.clip_mix = new AudioClip("mix", 1);
		game.clip_touch = new AudioClip("touch", 0.5f);
		game.bgm = Make("bgm", null, 0, 0);
		game.bgm.AddComponent<AudioSource>().clip = new AudioClip("bgm", 3600);

		game.exp_gauge = Add<Gauge>("Gauge", null);
		game.exp_gauge._sprite = Add<SsSprite>("gauge", game.exp_gauge.transform);
		game.exp_gauge._sprite.Animation = new SsAnimation { name = "gauge", frames = 300 };
		game.exp_gauge.exp_text = Text("exp_text", game.exp_gauge.transform);

		GiraffeManager gm = Add<GiraffeManager>("GiraffeManager", null);
		game.gm = gm;
		gm.game_main = game;
		gm.area_top_l = Make("area_top_l", null, -10, 0).transform;
		gm.area_top_r = Make("area_top_r", null, 10, 0).transform;
		gm.area_bottom = Make("area_bottom", null, 0, -16).transform;
		gm.tweet_spec = (UISprite)m.icons[3].transform.FindChild("Background").GetComponent(typeof(UISprite));
		// One shared object that the main giraffe and every food are given.
		GameObject pos_base = Make("pos_base", null, 0, -16);

		// The main giraffe wakes before the foods: they share the animations it loads.
		GiraffeMain main = Add<GiraffeMain>("giraffe_main", null);
		// Add places objects at the origin, so the main giraffe is moved afterwards.
		main.transform.localPosition = new Vector3(0, -8, 0);
		main.gameObject.AddComponent<AudioSource>();
		Sprite(main.transform);
		gm.giraffe = main;
		main.gm = gm;
		main.pos_base = pos_base;
		main.back = Make("back", null, 0, 0);
		main.back.AddComponent<Renderer>();
		main.ending_pos = Make("ending_pos", null, 0, -6);
		main.clip_attack = new AudioClip("attack", 0.5f);
		main.clip_pull = new AudioClip("pull", 0.5f);

		// Twenty foods spread over the area.
		for (int i = 0; i < gm.foods.Length; i++)
		{
			// Five columns at x -8, -4, 0, 4, 8. Rows go down 3.5 each, using integer division: i
			// = 7 gives x 0, y -5.5.
			Giraffe food = Make("giraffe", null, -8 + i % 5 * 4, -2 - i / 5 * 3.5f).AddComponent<Giraffe>();
			Sprite(food.transform);
			Add<BoxCollider>("collider", food.transform);
			food.gm = gm;
			food.pos_base = pos_base;
			gm.foods[i] = food;
		}

		// Each builder runs on every Instantiate of its path, making a fresh object rather than a
		// copy of a stored one.
		Resources.Register("prefab/Ending", () => {
			Ending e = Add<Ending>("Ending", null);
			e.gameObject.AddComponent<AudioSource>();
			e.black_panel = Make("black_panel", e.transform, 0, 0);
			e.ending_text = Text("ending_text", e.black_panel.transform);
			e.last_panel = Make("last_panel", e.transform, 0, 0);
			e.sprite = Sprite(e.last_panel.transform);
			e.ending_2_text = Text("ending_2_text", e.last_panel.transform);
			e.bg = Make("bg", e.transform, 0, 0);
			e.icon_retry = Icon("icon_retry", e.transform, 0, "icon_retry");
			e.icon_giraffe = Icon("icon_giraffe", e.transform, 0, "");
			e.icon_tweet = Icon("icon_tweet", e.transform, 0, "");
			e.update_info = Make("update_info", e.transform, 0, 0);
			Add<SsSprite>("update_info_run_ssa", e.update_info.transform);
			e.clip_ending_1 = new AudioClip("ending_1", 3600);
			e.clip_ending_2 = new AudioClip("ending_2", 3600);
			return e.gameObject;
		});
		Resources.Register("prefab/Query", () => {
			Query q = Add<Query>("Query", null);
			q.sprite = Add<UISprite>("sprite", q.transform);
			q.b_yes = Add<UISprite>("b_yes", q.transform);
			q.b_no = Add<UISprite>("b_no", q.transform);
			return q.gameObject;
		});
		Resources.Register("prefab/InfoView", () => {
			InfoView v = Add<InfoView>("InfoView", null);
			v.alpaca_1 = Add<UISprite>("alpaca_1", v.transform);
			v.alpaca_2 = Add<UISprite>("alpaca_2", v.transform);
			v.b_back = Add<UISprite>("b_back", v.transform);
			return v.gameObject;
		});
		Resources.Register("prefab/Book", () => {
			Book b = Add<Book>("Book", null);
			for (int i = 0; i < b.pages.Length; i++) b.pages[i] = Text("page_" + (i + 1), b.transform);
			b.count_text = Text("count_text", b.transform);
			return b.gameObject;
		});

		// Only the objects made above wake and start here. Prefab objects appear only when the
		// scripts load and instantiate them.
		Engine.Begin();
		return m;
	}
}
