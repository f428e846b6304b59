// What every test starts from: a clean engine, the host's scenes, and the typed commands.
using UnityEngine;
using System.Reflection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class G {
	static bool registered;

	// a fresh run: no objects, no prefs, the game's statics back to their start
	public static void Boot() {
		Engine.output = null;
		Engine.Reset();
		PlayerPrefs.filePath = null;
		GameScript.s_Game = null;
		GameScriptWarSD.s_Game = null;
		GamePvA.s_GamePvA = null;
		LevelLoader.s_levelLoader = null;
		GameScript.backButtonAction = GameScript.BackButtonAction.exitToMainMenu;
		GameScript.DEBUG_BUILD = false;
		GameScript.trialMode = false;
		GameScript.releaseBuild = true;
		GameScript.buildForStore = GameScript.BuildForStore.kiwi;
		GameScript.whichGame = GameScript.WhichGame.WarShowdown;
		typeof(GameScript).GetField("timeSinceAdShown", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 1000000f);
		QualityScript.s_qualityNum = 0;
		GameUnit.mList.Clear();
		Time.timeScale = 1;
		Input.scrollWheel = 0;
		if (!registered) { Scenes.Register(); registered = true; }
	}

	public static string Do(params string[] lines) {
		var s = new System.Text.StringBuilder();
		foreach (string l in lines) {
			string r = Host.Command(l);
			if (r != "") s.AppendLine(r);
		}
		return s.ToString();
	}

	public static void Menu(System.Action prefs = null) {
		Boot();
		if (prefs != null) prefs();
		Application.LoadLevel("MainMenu");
		Engine.Run(1);
	}

	// a level as its button starts it: the menu's prefs (not a first play unless firstPlay, infantry unlocked),
	// then prefs(), then the difficulty chosen on its panel (0: left open)
	public static void Level(string prefix, int num, int difficulty = 3, bool firstPlay = false, System.Action prefs = null) {
		Boot();
		PlayerPrefs.SetString("levelPrefix", prefix);
		PlayerPrefs.SetInt("levelNum", num);
		PlayerPrefs.SetInt("unitUnlocked0", 1);
		if (!firstPlay) PlayerPrefs.SetInt("levelsPlayed" + prefix, num);
		if (prefs != null) prefs();
		Application.LoadLevel("warShowdown");
		Engine.Run(0.3f);
		if (difficulty > 0) Do("click buttonDifficulty" + difficulty, "wait 0.2");	// taps count 0.1 s after a pause
	}

	public static GameScript Game => GameScript.s_Game;

	public static bool Logged(string part) {
		foreach (string l in Engine.log) if (l.Contains(part)) return true;
		return false;
	}

	// the "tap X Y" command for a world point (a unit's body: its collider's centre)
	public static string Tap(Vector3 world) {
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y);
	}
	public static string Tap(Component unit) {
		return Tap(unit.transform.TransformPoint(unit.GetComponent<BoxCollider>().center));
	}

	public static bool Active(string path) {
		GameObject go = Host.Find(path);
		return go && go.activeInHierarchy;
	}
	public static string Text(string path) {
		return Host.Find(path).GetComponent<UILabel>().text;
	}

	public static T Get<T>(object obj, string field) {
		for (System.Type t = obj.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return (T)f.GetValue(f.IsStatic ? null : obj);
		}
		throw new System.MissingFieldException(obj.GetType().Name, field);
	}
}
