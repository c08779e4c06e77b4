// The host's part: lays out the game's scene and plays frames on typed lines.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// One frame runs before the first status line so every script has had its Start.
	/// </summary>
	public static void Main() {
		var menu = Build();
		Host.Frame();
		Print(menu);
		Play(menu, Console.In);
	}

	// Reads lines until the end of input or Quit, then ends the scene as quitting does.
	public static void Play(MENU_GAME menu, TextReader input) {
		string line;
		// Quit is tested before each read, so after the line that sets it the status is printed
		// once more and the rest of the input stays unread.
		while (!Host.Quit && (line = input.ReadLine()) != null) {
			var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			// A leading number holds the other words as keys for that many frames: "3 d w" runs
			// three frames with d and w down, and then Frames lets them go.
			if (int.TryParse(w[0], out var n)) {
				Host.Keys.UnionWith(w[1..]);
				Frames(n);
			} else if (w[0] == "touch" && w.Length == 4) {
				Host.Touches.Add(new Touch { deltaPosition = new Vector2(float.Parse(w[1]), float.Parse(w[2])) });
				Frames(int.Parse(w[3]));
			} else {
				// Any other line is sent to every live object: "SetSpeed 2" sends the float 2,
				// "Play Kick" sends the string, and a lone word sends null.
				Host.Send(w[0], w.Length < 2 ? null : float.TryParse(w[1], out var f) ? f : w[1]);
			}
			Print(menu);
		}
		Host.End();
	}

	static void Frames(int n) {
		for (int i = 0; i < n; i++) Host.Frame();
		Host.Keys.Clear();
		Host.Touches.Clear();
	}

	static void Print(MENU_GAME m) {
		var blur = Camera.main.GetComponent<MotionBlur>().enabled ? "on" : "off";
		// The menu index is the first active entry of Menu, or -1 when none is active.
		Console.WriteLine($"menu {Array.FindIndex(m.Menu, g => g.activeSelf)} time x{Time.timeScale} score {m.ScoreText.text} best {m.BestScoreText.text} blur {blur} camera {Camera.main.transform.position}");
		foreach (var tag in new[] { "Player", "Frag", "temp" })
			foreach (var root in GameObject.FindGameObjectsWithTag(tag))
				for (int i = 0; i < root.transform.childCount; i++) {
					var part = root.transform.GetChild(i);
					var e = part.GetComponent<Element>();
					Console.WriteLine($"  {tag} {part.gameObject.name} {part.tag} {part.position} HP {(e ? e.HP.ToString() : "-")}");
				}
	}

	// The scene: the "Null" object with MENU_GAME, the camera, and one player standing at launch.
	public static MENU_GAME Build() {
		var root = new GameObject("Null") { tag = "Null" };
		root.AddComponent<AudioSource>();
		var m = root.AddComponent<MENU_GAME>();
		// Prefab leaves these roots inactive, so they get no Start or Update and no tag search
		// finds them; Instantiate copies them and activates the copy.
		m.Player1 = Fighter("Player");
		m.Frag = Fighter("Frag");
		m.StartPosition = new[] { Point(-4, 0), Point(0, 4), Point(4, 0) };
		m.ScoreText = new GameObject("Score").AddComponent<Text>();
		m.BestScoreText = new GameObject("BestScore").AddComponent<Text>();
		// Menu and MenuPos are read by index, 0 to 2 for MainMenu, Game and Death; every MenuPos
		// keeps the camera's z of -10.
		m.Menu = new[] { new GameObject("MainMenu"), new GameObject("Game"), new GameObject("Death") };
		m.MenuPos = new[] { new Vector3(0, 0, -10), new Vector3(0, 10, -10), new Vector3(0, -10, -10) };
		m.Kick = new AudioClip { name = "Kick" };
		m.Block = new AudioClip { name = "Block" };
		m.Button = new AudioClip { name = "Button" };
		m.Blood = new[] { Prefab("Blood", "temp") };
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		cam.AddComponent<MotionBlur>().enabled = false;
		// Instantiate moves every part by the target minus the prefab root's position, here (0,
		// -4, 0): Head lands at (0, -3.1), Body at (0, -4) and Fist at (0.7, -3.7).
		UnityEngine.Object.Instantiate(m.Player1, new Vector3(0, -4, 0), Quaternion.identity);
		return m;
	}

	static Transform Point(float x, float y) {
		var p = new GameObject("StartPosition");
		p.transform.position = new Vector3(x, y, 0);
		return p.transform;
	}

	static GameObject Prefab(string name, string tag) {
		var g = new GameObject(name) { tag = tag };
		g.SetActive(false);
		return g;
	}

	// A fighter: Head, Body (child 1) and Fist, the last two hinged to the Head.
	static GameObject Fighter(string tag) {
		var f = Prefab(tag, tag);
		var effect = Prefab("Hit", "Untagged");
		effect.AddComponent<DestroyInterval>().Interval = 0.5f;
		var effect2 = Prefab("Spark", "Untagged");
		effect2.AddComponent<DestroyInterval>().Interval = 0.5f;
		Rigidbody2D head = null;
		// The Head must come first, because the later two parts are hinged to it; Body must stay
		// child 1, as Print and the tests expect.
		foreach (var (name, x, y) in new[] { ("Head", 0f, 0.9f), ("Body", 0f, 0f), ("Fist", 0.7f, 0.3f) }) {
			var p = new GameObject(name) { tag = name == "Head" ? "Head" : "Element" };
			p.transform.parent = f.transform;
			p.transform.position = new Vector3(x, y, 0);
			var body = p.AddComponent<Rigidbody2D>();
			p.AddComponent<SpriteRenderer>();
			var e = p.AddComponent<Element>();
			e.effect = effect;
			e.effect2 = effect2;
			e.DontDamage = name == "Fist";
			if (head) p.AddComponent<HingeJoint2D>().connectedBody = head;
			else head = body;
		}
		if (tag == "Player") {
			head.gameObject.AddComponent<ControlPlayer1>();
			head.gameObject.AddComponent<AndroidControll>();
		} else {
			head.gameObject.AddComponent<AI>();
			head.gameObject.AddComponent<ControlPlayer2>();
		}
		return f;
	}
}
