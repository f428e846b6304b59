// host/ plays the engine's part: the start. It loads the first scene, steps the frames and runs
// the typed commands (one a line, from standard input); Host.Command is what the tests call too.
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public static class Host {
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public static void Main(string[] args) {
		// the prefs file: first argument, else PREFS_FILE, else game.prefs in the working folder
		PlayerPrefs.filePath = args.Length > 0 ? args[0] : System.Environment.GetEnvironmentVariable("PREFS_FILE") ?? "game.prefs";
		PlayerPrefs.Load();
		Engine.output = System.Console.WriteLine;
		Scenes.Register();
		Application.LoadLevel("SplashScreen");
		Engine.Step();
		string line;
		while (!Engine.quitRequested && (line = System.Console.ReadLine()) != null && line.Trim() != "quit") {
			string r = Command(line);
			if (r != "") System.Console.WriteLine(r);
		}
		// the engine writes the prefs when the program ends: quit, the end of input or Application.Quit
		PlayerPrefs.Save();
	}

	// runs one command line; returns what it has to say (show, prefs, a skipped click, an error)
	public static string Command(string line) {
		try {
			return Run(line);
		} catch (System.Exception e) {
			return "error: " + line.Trim() + ": " + e.Message;
		}
	}

	static string Run(string line) {
		string[] w = line.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return "";
		string rest = line.Trim().Substring(w[0].Length).Trim();
		GameObject go;
		int k;
		switch (w[0]) {
		case "wait":
			Engine.Run(Num(w[1]));
			return "";
		case "click":
			go = Find(rest);
			if (!go) return "no object " + rest;
			if (!go.activeInHierarchy) return "skip click " + rest + ": inactive";
			UIButton b = go.GetComponent<UIButton>();
			if (b && !b.isEnabled) return "skip click " + rest + ": disabled";
			// a button's tap is a touch too: held for 6 frames (0.2 s), then the click, then the release that the touch plug-in gets
			Vector2 at = new Vector2(Screen.width / 2, Screen.height / 2);
			for (int i = 0; i < 6; i++) {
				Input.SetTouches(new Touch(at, i == 0 ? TouchPhase.Began : TouchPhase.Stationary));
				Engine.Step();
			}
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Gesture.RaiseMouse1Up(at);
			return Frame();
		case "send":	// send PATH MESSAGE [ARG]; the path may hold spaces
			go = FindPrefix(w, 1, out k);
			if (!go || k >= w.Length) return "usage: send PATH MESSAGE [ARG]";
			if (k + 1 < w.Length) go.SendMessage(w[k], Arg(string.Join(" ", w, k + 1, w.Length - k - 1)));
			else go.SendMessage(w[k]);
			return Frame();
		case "tap":
			Gesture.RaiseMouse1Up(new Vector2(Num(w[1]), Num(w[2])));
			return Frame();
		case "drag":	// from the screen's centre over 8 frames, one touch held at its point, then the release that ends it (no tap)
			Vector2 pos = new Vector2(Screen.width / 2, Screen.height / 2), by = new Vector2(Num(w[1]), Num(w[2])) / 8;
			for (int i = 0; i < 8; i++) {
				pos += by;
				Gesture.RaiseDragging(new DragInfo(pos, by));
				Input.SetTouches(new Touch(pos, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
				Engine.Step();
			}
			Gesture.RaiseMouse1Up(pos);
			return Frame();
		case "box":	// two touches held at these points for 5 frames, then lifted
			for (int i = 0; i < 5; i++) {
				TouchPhase ph = i == 0 ? TouchPhase.Began : TouchPhase.Stationary;
				Input.SetTouches(new Touch(new Vector2(Num(w[1]), Num(w[2])), ph), new Touch(new Vector2(Num(w[3]), Num(w[4])), ph));
				Engine.Step();
			}
			return Frame();
		case "wheel":	// the mouse wheel turned by DELTA for one frame
			Input.scrollWheel = Num(w[1]);
			return Frame();
		case "key":
			Input.PressKey((KeyCode)System.Enum.Parse(typeof(KeyCode), rest, true));
			return Frame();
		case "select":	// select PATH ITEM; both may hold spaces
			go = FindPrefix(w, 1, out k);
			UIPopupList p = go ? go.GetComponent<UIPopupList>() : null;
			if (!p || k >= w.Length) return "usage: select PATH ITEM (a popup list)";
			p.selection = string.Join(" ", w, k, w.Length - k);
			return Frame();
		case "check":
			go = Find(string.Join(" ", w, 1, w.Length - 2));
			UICheckbox c = go ? go.GetComponent<UICheckbox>() : null;
			if (!c) return "usage: check PATH on|off (a checkbox)";
			c.isChecked = w[w.Length - 1] == "on";
			return Frame();
		case "show":
			return Show();
		case "prefs":
			return PlayerPrefs.Dump();
		}
		return "unknown command: " + w[0];
	}

	static string Frame() {
		Engine.Step();
		return "";
	}

	static float Num(string s) {
		return float.Parse(s, inv);
	}

	static object Arg(string s) {
		int i;
		float f;
		if (int.TryParse(s, NumberStyles.Integer, inv, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, inv, out f)) return f;
		return s;
	}

	// the first words (from word i) that name an object; k is the word after them
	static GameObject FindPrefix(string[] w, int i, out int k) {
		for (k = i + 1; k <= w.Length; k++) {
			GameObject go = Find(string.Join(" ", w, i, k - i));
			if (go) return go;
		}
		return null;
	}

	// "a/b/c": each object named a (a root or anywhere), then its path b/c; the only match, or the only active one
	public static GameObject Find(string path) {
		int slash = path.IndexOf('/');
		string first = slash < 0 ? path : path.Substring(0, slash);
		var found = new List<GameObject>();
		foreach (GameObject go in All()) {
			if (go.name != first) continue;
			Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
			if (t) found.Add(t.gameObject);
		}
		if (found.Count > 1) found.RemoveAll(g => !g.activeInHierarchy);
		return found.Count == 1 ? found[0] : null;
	}

	// every scene object under an active root, inactive children too
	static List<GameObject> All() {
		var list = new List<GameObject>();
		foreach (GameObject root in Object.FindObjectsOfType(typeof(GameObject)))
			if (root.transform.parent == null) Walk(root.transform, list);
		return list;
	}
	static void Walk(Transform t, List<GameObject> list) {
		list.Add(t.gameObject);
		foreach (Transform c in t) Walk(c, list);
	}

	static string Path(Transform t) {
		return t.parent ? Path(t.parent) + "/" + t.name : t.name;
	}

	static UIPanel PanelOf(Transform t) {
		UIPanel p = null;
		for (; t && !p; t = t.parent) p = t.GetComponent<UIPanel>();
		return p;
	}

	static string V(float f) {
		return f.ToString("0.#", inv);
	}

	// the level, time, energy, units and structures (with screen points to tap), active panels with their labels
	static string Show() {
		var s = new StringBuilder();
		s.Append("level " + Application.loadedLevelName + "  time " + V(Time.timeSinceLevelLoad) + "  timeScale " + V(Time.timeScale));
		GameScript g = GameScript.s_Game;
		if (g && g.energy != null) s.Append("  energy " + V(g.energy[0]) + " / " + V(g.energy[1]));
		Camera cam = Camera.main;
		foreach (GameShip u in GameUnit.mList) {
			Vector3 p = u.transform.position;
			s.Append("\nunit " + u.name + " team " + u.team + " level " + (u.mCtrl ? u.mCtrl.level : 0)
				+ " health " + V(u.health.x) + "/" + V(u.health.y) + " at " + V(p.x) + " " + V(p.y) + " " + V(p.z));
			BoxCollider box = u.GetComponent<BoxCollider>();
			if (box) p = u.transform.TransformPoint(box.center);	// the body, which a tap hits
			Vector3 sp = cam ? cam.WorldToScreenPoint(p) : Vector3.zero;
			if (sp.z > 0 && sp.x >= 0 && sp.x <= Screen.width && sp.y >= 0 && sp.y <= Screen.height)
				s.Append(" screen " + V(Mathf.Round(sp.x)) + " " + V(Mathf.Round(sp.y)));
			else s.Append(" off screen");
		}
		// each active panel with its labels (path under the panel = text)
		foreach (UIPanel panel in Object.FindObjectsOfType(typeof(UIPanel))) {
			string pp = Path(panel.transform), sep = ": ";
			s.Append("\npanel " + pp);
			foreach (UILabel l in panel.GetComponentsInChildren<UILabel>()) {
				if (string.IsNullOrEmpty(l.text) || PanelOf(l.transform) != panel) continue;
				string lp = Path(l.transform).Substring(pp.Length + 1);
				if (lp.EndsWith("/Label")) lp = lp.Substring(0, lp.Length - 6);
				s.Append(sep + lp + " = " + l.text.Replace("\n", " | "));
				sep = "; ";
			}
		}
		return s.ToString();
	}
}
