// The start: plays Unity's part and no more. It lays out each scene's and prefab's objects in code,
// as Unity would load them, creates PRESETS once, loads scene 0, then reads the player's input from
// standard input, one command a line, and prints a status line after each.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host {

	const string usage = "usage: key K | hold K | release K | click X Y | touch X Y PHASE | wait N";
	static Camera gui;

	/// <summary>
	/// Prints the first status before any input, then one line per input line until standard input
	/// ends: the status if the command ran, the usage text if Run rejected it.
	/// </summary>
	public static void Main () {
		Launch();
		Console.WriteLine(Status());
		for (string line; (line = Console.ReadLine()) != null; )
			Console.WriteLine(Run(line) ? Status() : usage);
	}

	public static void Launch () {
		// Reset empties the scene, scene and prefab lists and the input, so a second Launch (the
		// tests do this) starts from a bare engine, while static game fields and PlayerPrefs keep
		// their values.
		Engine.Reset();
		// Scenes are added in build order: 0 Choose DragonFly, 1 Choose Race, 2 to 7 Race 1 to 6,
		// 8 Loading, so levelCount - 1 is always the loader and race k is scene k + 1.
		Engine.scenes.Add(("Choose DragonFly", ChooseDragonFly));
		Engine.scenes.Add(("Choose Race", ChooseRace));
		for (int k = 1; k <= 6; k++) {
			// A copy per pass is needed: a lambda capturing k would read it after the loop, so
			// every race scene would be built as race 7.
			int race = k;
			Engine.scenes.Add(("Race " + k, () => Race(race)));
		}
		Engine.scenes.Add(("Loading", () => new GameObject("Loader", typeof(GarbageCollect))));
		foreach (var name in new[] { "Popup", "Popup Lost", "Popup Congratulations" })
			Engine.prefabs[name] = () => Popup(name, true);
		foreach (var name in new[] { "Popup End", "Popup PromoFullVersion" })
			Engine.prefabs[name] = () => Popup(name, false);
		Engine.prefabs["Popup Pause"] = () => new GameObject("Popup Pause", typeof(Popup_Pause));
		// Built here, outside any scene builder, so loading a scene never creates another PRESETS.
		new GameObject("PRESETS", typeof(PRESETS));
		Engine.Load(0);
	}

	/// <summary>
	/// Runs one command: sets the input, then runs its frames. False for an unknown command.
	/// </summary>
	public static bool Run (string line) {
		// Empty entries are dropped, so extra spaces are harmless; an empty line leaves w empty,
		// w[0] throws IndexOutOfRangeException, and the catch turns that into false.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		KeyCode? released = null;
		bool clicked = false;
		int frames = 1;
		try {
			switch (w[0]) {
			// Key-down is seen only in the first frame, because Input.EndFrame clears it; the
			// key-up goes into an extra frame after all the others.
			case "key": released = Input.Key(w[1]); Input.down.Add(released.Value); break;
			// hold and release send only one event each, so a key counts as held from a hold until
			// a later release command.
			case "hold": Input.down.Add(Input.Key(w[1])); break;
			case "release": Input.up.Add(Input.Key(w[1])); break;
			case "click":
				Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
				// mouseHeld is set for the first frame only; mouseUp follows in its own extra
				// frame.
				Input.mouseDown = Input.mouseHeld = clicked = true;
				break;
			case "touch": Input.touches.Add(new Touch { position = new Vector2(float.Parse(w[1]), float.Parse(w[2])), phase = Enum.Parse<TouchPhase>(w[3], true) }); break;
			case "wait": frames = int.Parse(w[1]); break;
			default: return false;
			}
		} catch (SystemException) {
			return false;
		}
		// A command runs N frames for wait N and one otherwise, plus one for a key or click, e.g.
		// key space runs 2 frames, 0.04 s at timeScale 1.
		for (; frames > 0; frames--) Engine.Frame();
		if (released != null) {
			Input.up.Add(released.Value);
			Engine.Frame();
		}
		if (clicked) {
			Input.mouseUp = true;
			Engine.Frame();
		}
		return true;
	}

	public static string Status () {
		string s = $"[{Engine.scenes[Application.loadedLevel].name}] df {PRESETS.currentDF} race {PRESETS.currentRace} unlock {PRESETS.unlockLevel}";
		var play = Object.FindObjectOfType<ClickBouton_Play>();
		// Only the race picker has a ClickBouton_Play, so only its status shows the slide and the
		// Play state.
		if (play != null) s += $" | slide {SlideShow.currentSlide} play {(play.actif ? "on" : "off")}";
		foreach (GUIText t in Object.FindObjectsOfType(typeof(GUIText)))
			if (t.text != "") s += " | " + t.text;
		foreach (var g in Engine.objects.Where(g => g.activeInHierarchy && g.name.StartsWith("Popup")))
			s += " | " + g.name;
		return Time.timeScale == 0 ? s + " | paused" : s;
	}

	static GameObject Place (string name, float x, float y, params Type[] components) {
		var g = new GameObject(name, components);
		g.transform.position = new Vector3(x, y, 0);
		return g;
	}

	// Clickable: a Collider of 80 pixels a side at its own place on screen, and a Renderer.
	static Transform Button (string name, float x, float y, params Type[] components) {
		// A click hits when it is within 40 pixels of (x, y) on both axes, e.g. click 320 60 hits
		// PLAY.
		var g = Place(name, x, y, components.Append(typeof(Collider)).Append(typeof(Renderer)).ToArray());
		g.collider.size = new Vector3(80, 80, 40);
		return g.transform;
	}

	// The main camera, the GUI camera at the origin, and the sounds.
	static GameObject Cameras () {
		var camera = Place("Main Camera", 0, 0, typeof(Camera));
		camera.tag = "MainCamera";
		// Each scene's Cameras call replaces this field, and the builders read it right after.
		gui = Place("GUI Camera", 0, 0, typeof(Camera)).camera;
		new GameObject("Woosh", typeof(AudioSource));
		new GameObject("Water drop", typeof(AudioSource));
		return camera;
	}

	static void ChooseDragonFly () {
		var camera = Cameras();
		camera.transform.position = new Vector3(0, 2, -10);
		camera.AddComponent<OrbitAuto>().target = new GameObject("DragonFly");
		new GameObject("GUI", typeof(GUI_choose_dragonfly)).GetComponent<GUI_choose_dragonfly>().gui_cam = gui;
	}

	static void ChooseRace () {
		Cameras();
		new GameObject("GUI", typeof(GUI_choose_race)).GetComponent<GUI_choose_race>().gui_cam = gui;
		new GameObject("Slides", typeof(SlideShow), typeof(ScreenPlacement));
		Button("PLAY", 320, 60, typeof(ClickBouton_Play)).GetComponent<ClickBouton_Play>().gui_cam = gui;
		Button("LEFT", 40, 240);
		Button("RIGHT", 600, 240);
		Button("BACK", 40, 440);
	}

	// The gamer runs the path in 10 s, 5 s with three boosts; the competitors in 7 and 8 s.
	static void Race (int k) {
		Cameras();
		var hud = new GameObject("HUD", typeof(GUI_race)).GetComponent<GUI_race>();
		hud.raceq = "race" + k;
		hud.gui_cam = gui;
		hud.left = Button("LEFT", 40, 60);
		hud.right = Button("RIGHT", 200, 60);
		Button("BOOST BOUTON", 600, 60);
		Button("PAUSE", 600, 440);
		hud.GUIText_position = new GameObject("Position", typeof(GUIText)).GetComponent<GUIText>();
		hud.GUIText_temps = new GameObject("Time", typeof(GUIText)).GetComponent<GUIText>();
		hud.GUIText_BestTime = new GameObject("Best time", typeof(GUIText)).GetComponent<GUIText>();
		hud.black = new GameObject("Black", typeof(GUITexture)).GetComponent<GUITexture>();
		hud.control = Racer("Player", 0.1f);
		hud.control.gamer = true;
		Racer("Competitor 1", 1 / 7f, typeof(AI_competitor));
		Racer("Competitor 2", 1 / 8f, typeof(AI_competitor));
		var boosts = Place("Boosts", 320, 420, typeof(MegaShapeFollow)).transform;
		// The stub's parent setter keeps localPosition, so both references sit at the Boosts
		// position, 320,420.
		Button("Boost_ref", 0, 0).parent = boosts;
		Button("Boost_idle_ref", 0, 0).parent = boosts;
	}

	static DragonFlyControl Racer (string name, float speed, params Type[] components) {
		var racer = new GameObject(name, components.Prepend(typeof(MegaShapeFollow)).ToArray());
		racer.GetComponent<MegaShapeFollow>().speed = speed;
		// The DragonFlyControl is a child so that its Start can take the MegaShapeFollow from its
		// parent.
		var dragonfly = new GameObject("DragonFly", typeof(DragonFlyControl));
		dragonfly.transform.parent = racer.transform;
		return dragonfly.GetComponent<DragonFlyControl>();
	}

	// Centred on the screen once in place: "Yes background" on the left, "No background" on the right.
	static GameObject Popup (string name, bool yes) {
		var popup = new GameObject(name, typeof(Popup));
		popup.GetComponent<Popup>().texture_bouton_on = new Texture2D();
		foreach (var button in yes ? new[] { "Yes background", "No background" } : new[] { "No background" }) {
			var background = new GameObject(button, typeof(GUITexture));
			var texture = background.GetComponent<GUITexture>();
			texture.texture = new Texture2D();
			// In pixels from the popup's centre: Yes spans x -120 to -20, No 20 to 120, both y -30
			// to 30.
			texture.pixelInset = new Rect(button == "Yes background" ? -120 : 20, -30, 100, 60);
			background.transform.parent = popup.transform;
		}
		return popup;
	}
}
