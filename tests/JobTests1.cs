// Jobs 1-13 of the test issue: one test a job, through the host's scenes and commands.
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class JobTests1 {
	[Fact]
	public void Splash_gives_way_to_main_menu() {
		// Boots before loading the splash scene, so the timing below starts from a fresh program.
		G.Boot();
		Application.LoadLevel("SplashScreen");
		Engine.Run(2.4f);
		// At 2.4 seconds the splash is still showing, and by 2.6 the main menu has replaced it.
		// The switch must therefore fall inside that 0.2 second window.
		Assert.Equal("SplashScreen", Application.loadedLevelName);
		Engine.Run(0.2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(G.Active("panelMainMenu/buttonPlay"));
	}

	[Fact]
	public void Main_menu_start_writes_defaults_locks_worlds_and_quits() {
		// Each int read expected to be 0 passes -1 as its fallback. A missing key then fails the
		// test instead of passing as a default zero.
		G.Menu();
		Assert.Equal(1, PlayerPrefs.GetInt("worldsUnlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("levelsUnlockedfirst"));
		Assert.Equal(0, PlayerPrefs.GetInt("levelsUnlockedwsdB", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("unlockPoints", -1));
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(0, PlayerPrefs.GetInt("muted", -1));
		Assert.Equal(0.98f, PlayerPrefs.GetFloat("AIScaleFactor"));
		Assert.Equal("Normal (Adaptive)", PlayerPrefs.GetString("difficulty"));
		Assert.Equal(0, PlayerPrefs.GetInt("wonInARow", -1));
		Assert.Equal("High", PlayerPrefs.GetString("quality2"));
		// a fresh install: worlds 2-4 locked, no skirmish, no more-games screen
		foreach (int w in new[] { 2, 3, 4 }) {
			// On a fresh install, worlds 2, 3 and 4 each need both a visible lock and a disabled
			// button.
			Assert.True(G.Active("lockWorld" + w));
			Assert.False(Host.Find("panelWorldSelect/buttonWorld" + w).GetComponent<UIButton>().isEnabled);
		}
		Assert.False(G.Active("buttonSkirmish"));
		Assert.False(G.Active("panelMoreGames"));

		// saved progress opens worlds 2 and 3, shows the skirmish; the ninth load counted shows More Games
		PlayerPrefs.SetInt("levelsUnlockedwsdB", 1);
		PlayerPrefs.SetInt("levelsUnlockedwsdrandA", 1);
		PlayerPrefs.SetInt("levelsPlayedwsdA", 1);
		PlayerPrefs.SetInt("timesMainMenuLoaded", 8);
		// Reloading the menu raises the counter from 8 to 9, and the ninth load is expected to
		// bring up More Games.
		G.Do("send _Game loadMainMenu", "wait 1");
		Assert.Equal(9, PlayerPrefs.GetInt("timesMainMenuLoaded"));
		Assert.True(G.Active("panelMoreGames"));
		G.Do("click panelMoreGames/buttonClose");
		Assert.False(G.Active("panelMoreGames"));
		Assert.True(G.Active("buttonSkirmish"));
		Assert.True(Host.Find("panelWorldSelect/buttonWorld2").GetComponent<UIButton>().isEnabled);
		Assert.True(Host.Find("panelWorldSelect/buttonWorld3").GetComponent<UIButton>().isEnabled);
		Assert.False(Host.Find("panelWorldSelect/buttonWorld4").GetComponent<UIButton>().isEnabled);
		// In world select only world 4's lock stays visible, because worlds 2 and 3 were opened
		// above.
		G.Do("click buttonPlay");	// the world select shows the lock of the closed world alone
		Assert.True(G.Active("panelWorldSelect") && G.Active("lockWorld4"));
		Assert.False(G.Active("lockWorld2") || G.Active("lockWorld3"));
		// The first Escape only leaves world select; quitting must wait for a second Escape on the
		// main menu.
		G.Do("key Escape", "wait 1");

		Assert.False(Engine.quitRequested);
		G.Do("key Escape");
		Assert.True(Engine.quitRequested);
		Assert.True(G.Logged("quit"));
	}

	/// <summary>
	/// The main camera's world position, compared exactly against the menu's node positions.
	/// </summary>
	static Vector3 CamPos => Camera.main.transform.position;

	[Fact]
	public void Level_select_shows_progress_and_loads_the_level() {
		// With levelsUnlockedwsdA at 2, levels 1 and 2 are open. With difBeatenwsdA1 at 2, level 1
		// counts as beaten at two difficulties.
		G.Menu(() => { PlayerPrefs.SetInt("levelsUnlockedfirst", 1); PlayerPrefs.SetInt("levelsUnlockedwsdA", 2); PlayerPrefs.SetInt("difBeatenwsdA1", 2); });
		G.Do("click buttonPlay", "click buttonWorld1", "wait 0.2");
		Assert.Equal("1", G.Text("panelWorld1/1/Label"));
		Assert.Equal("2", G.Text("panelWorld1/2/Label"));
		Assert.Equal("?", G.Text("panelWorld1/3/Label"));
		// five markers under each open level: level 1 beaten at two difficulties, level 2 at none
		var marks = Host.Find("panelWorld1").GetComponentsInChildren<UISprite>().Where(m => m.name == "levelBeaten(Clone)").ToList();
		Assert.Equal(10, marks.Count);
		Assert.Equal(2, marks.Count(m => m.color == Color.green));
		Assert.True(marks.Where(m => m.color == Color.green).All(m => m.transform.localPosition.x < 0));
		// Locked level 3 shows "?" as its label, and clicking it is skipped, so the scene stays
		// MainMenu.
		Assert.StartsWith("skip click", G.Do("click panelWorld1/3"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		G.Do("click panelWorld1/2", "wait 0.5");
		Assert.Equal("warShowdown", Application.loadedLevelName);
		Assert.True(G.Logged("scene SceneLoader"));
		Assert.True(G.Logged("wsdA02"));
		// After loading, the Levels object is expected to hold two children.
		Assert.Equal(2, Host.Find("Levels").transform.childCount);
	}

	[Fact]
	public void Menu_camera_goes_forward_and_back_node_by_node() {
		G.Menu();
		// The camera stops at three points: (0,10,-30) for the main menu, (0,10,0) for world
		// select and (-30,10,20) for world 1. Each panel is active only while the camera rests at
		// its own point.
		Assert.Equal(new Vector3(0, 10, -30), CamPos);
		G.Do("click buttonPlay", "wait 1");
		Assert.Equal(new Vector3(0, 10, 0), CamPos);
		Assert.True(G.Active("panelWorldSelect"));
		Assert.False(G.Active("panelMainMenu"));
		G.Do("click buttonWorld1", "wait 0.5");
		// Half a second is too short for the move to world 1, but 1.1 seconds in total is enough.
		Assert.NotEqual(new Vector3(-30, 10, 20), CamPos);	// on the way
		G.Do("wait 0.6");
		Assert.Equal(new Vector3(-30, 10, 20), CamPos);
		Assert.True(G.Active("panelWorld1"));
		Assert.False(G.Active("panelWorldSelect"));
		G.Do("key Escape", "wait 1");
		Assert.Equal(new Vector3(0, 10, 0), CamPos);
		Assert.True(G.Active("panelWorldSelect"));
		Assert.False(G.Active("panelWorld1"));
		G.Do("key Escape", "wait 1");
		Assert.Equal(new Vector3(0, 10, -30), CamPos);
		Assert.True(G.Active("panelMainMenu"));
		Assert.False(G.Active("panelWorldSelect"));
		// Back on the main menu, the back button is set to quit, but nothing has asked to quit
		// yet.
		Assert.Equal(GameScript.BackButtonAction.quit, GameScript.backButtonAction);
		Assert.False(Engine.quitRequested);
	}

	[Fact]
	public void Settings_store_their_prefs_and_reach_the_game() {
		G.Menu();
		AudioSource music = Host.Find("_Game").GetComponent<AudioSource>();
		Assert.Equal(1f, music.volume);
		// Turning music off sets both the stored pref and the _Game audio source's volume to 0.
		G.Do("check checkboxMusic off");
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Assert.Equal(0f, music.volume);
		// Mute wins over music: while muted, the music source stays at 0 even with music on.
		// Unmuting brings back both the listener and the music to 1.
		G.Do("check checkboxMusic on", "check checkboxMute on");
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(1, PlayerPrefs.GetInt("muted"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, music.volume);
		G.Do("check checkboxMute off");
		Assert.Equal(0, PlayerPrefs.GetInt("muted"));
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1f, music.volume);

		G.Do("select popupQuality Medium");
		Assert.Equal("Medium", PlayerPrefs.GetString("quality1"));
		Assert.Equal("Medium", PlayerPrefs.GetString("quality2"));
		Assert.Equal(1, QualityScript.s_qualityNum);
		// Auto keeps "Auto" as quality1 but resolves quality2 to High, which is index 2. Medium
		// maps to index 1.
		G.Do("select popupQuality Auto");
		Assert.Equal("Auto", PlayerPrefs.GetString("quality1"));
		Assert.Equal("High", PlayerPrefs.GetString("quality2"));
		Assert.Equal(2, QualityScript.s_qualityNum);

		// Normal -> Hard: one step up; Balanced: no change and not the baseline; Hard -> Easiest: three down
		G.Do("select popupDifficulty Hard (Adaptive)");
		Assert.Equal(1.13f, PlayerPrefs.GetFloat("AIScaleFactor"), 4);
		G.Do("select popupDifficulty Balanced");
		Assert.Equal("Balanced", PlayerPrefs.GetString("difficulty"));
		Assert.Equal(1.13f, PlayerPrefs.GetFloat("AIScaleFactor"), 4);
		G.Do("select popupDifficulty Easiest (Adaptive)");
		Assert.Equal(0.68f, PlayerPrefs.GetFloat("AIScaleFactor"), 4);
		Assert.Equal("Easiest (Adaptive)", PlayerPrefs.GetString("prevDifficulty"));

		// a restart: the program writes the prefs when its input ends and reads them back at its start
		string file = System.IO.Path.GetTempFileName();
		foreach (string input in new[] { "wait 3\ncheck checkboxMusic off\ncheck checkboxMute on\n", "wait 3\n" }) {
			G.Boot();
			System.Console.SetIn(new System.IO.StringReader(input));
			Host.Main(new[] { file });
		}
		Engine.output = null;
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Assert.Equal(1, PlayerPrefs.GetInt("muted"));
		Assert.Equal(0f, AudioListener.volume);
	}

	/// <summary>
	/// Builds a unit-button path. For example, Btn("sniper", "costLabel") gives
	/// "newUi/unitButtonsPanel/sniper/costLabel", and with no part it gives just the button.
	/// </summary>
	static string Btn(string unit, string part = null) => "newUi/unitButtonsPanel/" + unit + (part == null ? "" : "/" + part);

	[Fact]
	public void Campaign_level_starts_from_its_file() {
		G.Level("wsdB", 2, prefs: () => PlayerPrefs.SetInt("unitUnlocked6", 1));
		var objs = Host.Find("Levels").GetComponentsInChildren<GameShip>();
		// The level is expected to hold exactly four ships in this order. The last is a team-2
		// Factory at z 55, and the first is on team 0.
		Assert.Equal("Factory Bunker Factory Factory", string.Join(" ", objs.Select(o => o.name)));
		Assert.Equal(new Vector3(0, 0, 55), objs[3].transform.position);
		Assert.Equal(2, objs[3].team);
		Assert.Equal(0, objs[0].team);
		Assert.True(G.Active("team1WideBases"));	// the file's xRange 55
		Assert.True(G.Active("themedesert"));
		Assert.False(G.Active("themegrass"));
		Assert.Equal("desert", Host.Find("themedesert/ground").renderer.material.name);
		// infantry open at its cost, sniper locked at its unlock cost, the infantry hero open at four times
		Assert.Equal("100", G.Text(Btn("infantry", "costLabel")));
		Assert.False(G.Active(Btn("infantry", "lockedIcon")));
		// A locked unit shows its unlock cost of 2 in yellow instead of its energy cost. After
		// unlocking, the same label shows 140.
		Assert.Equal("2", G.Text(Btn("sniper", "costLabel")));
		Assert.Equal(Color.yellow, Host.Find(Btn("sniper", "costLabel")).GetComponent<UILabel>().color);
		Assert.True(G.Active(Btn("sniper", "lockedIcon")));
		Assert.Equal("400", G.Text(Btn("infantryHero", "costLabel")));
		Assert.True(G.Active(Btn("infantryHero", "heroIcon")));
		Assert.False(G.Active(Btn("infantryHero", "lockedIcon")));
	}

	/// <summary>
	/// Writes each non-moving unit's name, team and position into one string, so that two layouts
	/// can be compared as text.
	/// </summary>
	static string Field() => string.Join(";", GameUnit.mList.Where(u => !u.mCtrl.canMove).Select(u => u.name + u.team + u.transform.position));

	[Fact]
	public void Random_levels_follow_their_seed_and_size() {
		// Loading the same level number twice must give identical layouts, and number 6 must give
		// a different one.
		G.Level("wsdrandA", 5);
		string first = Field();
		Assert.True(G.Active("themesnow"));
		G.Level("wsdrandA", 5);
		Assert.Equal(first, Field());
		G.Level("wsdrandA", 6);
		Assert.NotEqual(first, Field());

		// each skirmish size from the menu's front-end gives its extents
		var sizes = new Dictionary<string, Vector2> { { "small", new Vector2(20, 70) }, { "wide", new Vector2(55, 70) },
			{ "narrow", new Vector2(20, 210) }, { "medium", new Vector2(55, 140) }, { "large", new Vector2(55, 210) } };
		foreach (var s in sizes) {
			G.Menu(() => { PlayerPrefs.SetInt("levelsUnlockedfirst", 1); PlayerPrefs.SetInt("levelsPlayedwsdA", 1); });
			G.Do("click buttonSkirmish", "click panelSkirmish/" + s.Key, "wait 0.5");
			Assert.Equal("warShowdown", Application.loadedLevelName);
			Assert.Equal(s.Value, new Vector2(G.Game.xMax, G.Game.zMax));
			// The furthest enemy home base sits 2 short of zMax. For example, small's 70 puts it
			// at z 68.
			Assert.Equal(s.Value.y - 2, GameUnit.mList.Where(u => u.team == 2 && u.mCtrl.spawnPoint).Max(u => u.transform.position.z));
		}

		// Restart (from the pause panel) replays the same seed
		G.Do("click buttonDifficulty3", "wait 1");
		string field = Field();
		G.Do("key Escape", "click panelPause/buttonRestart", "wait 0.5", "click buttonDifficulty3");
		Assert.Equal(field, Field());
	}

	[Fact]
	public void Difficulty_is_chosen_at_level_start() {
		G.Level("wsdA", 2, 0);
		// After one second, time is frozen at about 0.1 seconds into the level, waiting for a
		// difficulty choice with the unit UI hidden.
		Engine.Run(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0.1f, Time.timeSinceLevelLoad, 2);
		Assert.True(G.Active("panelDifficulty"));
		Assert.False(G.Active("newUi"));
		G.Do("click buttonDifficulty4", "wait 1");
		Assert.Equal(4, PlayerPrefs.GetInt("newDifficulty"));
		// Difficulty button 4 gives 1.13. The enemy's 10/s times 1.13 is 11.3, which the label
		// shows as "11/s".
		Assert.Equal(1.13f, G.Game.AIScaleFactor, 4);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(G.Active("panelDifficulty"));
		Assert.True(G.Active("newUi"));
		Assert.Equal("11/s", G.Text("labelRedEnergyRate"));	// the enemy's 10/s scaled

		// the old prompt (a fresh install when the new difficulty is off): each button stores, closes and resumes
		G.Boot();
		Application.LoadLevel("MainMenu");
		Engine.Step();
		// The flag is cleared after one step but before the next second of running, so the prompt
		// that opens is the old one.
		Host.Find("_Game").GetComponent<GameScript>().useNewDifficulty = false;
		Engine.Run(1);
		GameObject ask = Host.Find("askToSetDifficultyUi");
		Assert.True(ask.activeSelf);
		// Each tuple holds a button, the stored difficulty before the click, and the difficulty
		// expected after it. Balanced stores Balanced, Adaptive turns Balanced into Normal
		// (Adaptive), and NoChange keeps Hard.
		foreach (var b in new[] { ("buttonBalanced", "Hard (Adaptive)", "Balanced"), ("buttonAdaptive", "Balanced", "Normal (Adaptive)"),
				("buttonNoChange", "Hard (Adaptive)", "Hard (Adaptive)") }) {
			// Every click hides the prompt and restarts time, so both are reset before the next
			// button is tried.
			ask.SetActive(true);
			Time.timeScale = 0;
			PlayerPrefs.SetString("difficulty", b.Item2);
			Host.Find("askToSetDifficultyUi/" + b.Item1).SendMessage("OnClick");	// the click, before its frame (the menu runs at 1)
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(b.Item3, PlayerPrefs.GetString("difficulty"));
			Assert.False(ask.activeSelf);
		}
	}

	/// <summary>
	/// Only units that can move count, which keeps the team's bases and factories out of the list.
	/// </summary>
	static List<GameShip> Units(int team) => GameUnit.mList.Where(u => u.team == team && u.mCtrl.canMove).ToList();

	[Fact]
	public void Recruiting_spawns_the_chosen_unit_for_its_cost() {
		G.Level("wsdA", 2, prefs: () => { PlayerPrefs.SetInt("unitUnlocked6", 1); PlayerPrefs.SetInt("HeroUnitRecruited", 1); });
		// The tap command is built once and replayed for each recruit.
		string ground = G.Tap(new Vector3(0, 0, 4));
		G.Game.energy[0] = 1000;
		G.Do(ground);
		var u = Assert.Single(Units(1));
		Assert.Equal("Infantry(Clone)", u.name);
		// A tap at z 4 spawns the unit at about (0,-4,6), with a tolerance of 0.5 on each point.
		Assert.Equal(new Vector3(0, -4, 6), u.transform.position, new V3(0.5f));
		Assert.Equal(900, G.Game.energy[0], 0);
		Assert.Equal("-100", G.Text("labelNotification"));
		G.Do("click " + Btn("infantryHero"), "wait 0.3");
		float e = G.Game.energy[0];
		G.Do(ground);
		Assert.Equal(2, Units(1).Count);
		Assert.Equal(2, Units(1)[1].mCtrl.level);
		// The hero costs 400, four times infantry's 100, and spawns at level 2.
		Assert.Equal(400, e - G.Game.energy[0], 0);
		Assert.Equal("-400", G.Text("labelNotification"));

		// too little energy: nothing; at the cap: nothing, and "Max Units"
		G.Do("click " + Btn("infantry"), "wait 0.3");
		// 90 is below infantry's 100, so the tap must spawn nothing.
		G.Game.energy[0] = 90;
		G.Do(ground, "wait 0.3");
		Assert.Equal(2, Units(1).Count);
		G.Game.energy[0] = 10000;
		// Two units plus 19 more makes 21. The next tap is refused at that cap with "Max Units".
		for (int i = 0; i < 19; i++) G.Do(ground, "wait 0.25");
		Assert.Equal(21, Units(1).Count);
		G.Do(ground);
		Assert.Equal(21, Units(1).Count);
		Assert.Equal("Max Units", G.Text("labelNotification"));
		Assert.True(G.Active("labelNotification"));
	}

	/// <summary>
	/// The shadow's material shows the unit's state. Selected, targeted and plain units each have
	/// their own material.
	/// </summary>
	static Material Shadow(GameShip u) => u.mCtrl.shadow.renderer.material;
	/// <summary>
	/// Gives the unit's screen point, used to centre the box command on it.
	/// </summary>
	static Vector2 Screen2(GameShip u) => Camera.main.WorldToScreenPoint(u.transform.position);

	[Fact]
	public void Unit_control_selects_moves_targets_orders_and_cancels() {
		G.Level("wsdA", 3, prefs: () => PlayerPrefs.SetInt("retreatOrderButtonHintShown", 1));
		GameScriptWarSD sd = GameScriptWarSD.s_Game;
		G.Game.energy[0] = 1000;
		// Two units are spawned at x -3 and 3 and then held, so the check that follows shows them
		// standing still.
		G.Do(G.Tap(new Vector3(-3, 0, 4)), "wait 0.3", G.Tap(new Vector3(3, 0, 4)), "wait 0.3", "click newUi/buttonHold", "wait 1");
		GameShip a = Units(1)[0], b = Units(1)[1];
		Vector3 a0 = a.transform.position, b0 = b.transform.position;
		G.Do("wait 1");
		Assert.Equal(a0, a.transform.position);

		// tap-select, then a ground tap sends the selection there
		G.Do(G.Tap(a), "wait 0.2");
		Assert.Equal(new[] { a.mCtrl }, G.Game.selectedUnits);
		Assert.True(G.Active("newUi/buttonCancel"));
		Assert.Same(sd.unitSelected, Shadow(a));
		// The ground tap moves the selection, clears it and shows the ground marker. Only a moves,
		// ending near (-6,-4,15).
		G.Do(G.Tap(new Vector3(-6, 0, 15)));
		Assert.Empty(G.Game.selectedUnits);
		Assert.True(G.Active("groundIndicator"));
		G.Do("wait 4");
		Assert.Equal(new Vector3(-6, -4, 15), a.transform.position, new V3(0.6f));
		Assert.Equal(b0, b.transform.position);

		// cancel clears a selection
		G.Do(G.Tap(b), "wait 0.2");
		Assert.Single(G.Game.selectedUnits);
		G.Do("click buttonCancel");
		Assert.Empty(G.Game.selectedUnits);
		Assert.False(G.Active("newUi/buttonCancel"));
		Assert.Same(sd.unitShadow, Shadow(b));

		// a two-touch box around a selects it alone; retreat reaches it only
		Vector2 p = Screen2(a);
		// The box is a 240-pixel square centred on a. The invariant culture keeps decimal points
		// as '.' in the command text.
		G.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "box {0} {1} {2} {3}", p.x - 120, p.y - 120, p.x + 120, p.y + 120));
		Assert.Equal(new[] { a.mCtrl }, G.Game.selectedUnits);
		float az = a.transform.position.z, bz = b.transform.position.z;
		G.Do("click newUi/buttonRetreat", "wait 1");
		Assert.Empty(G.Game.selectedUnits);
		// Retreat pulls a back by more than 1 in z and leaves the unselected b where it was.
		Assert.True(a.transform.position.z < az - 1);
		Assert.Equal(bz, b.transform.position.z);

		// tapping an enemy (the bunker) with none selected sends every unit at it
		GameShip bunker = GameUnit.mList.Single(u => u.name == "Bunker");
		az = a.transform.position.z; bz = b.transform.position.z;
		G.Do(G.Tap(bunker), "wait 1");
		Assert.Same(sd.unitTarget, Shadow(bunker));
		Assert.True(a.transform.position.z > az + 1 && b.transform.position.z > bz + 1);

		// advance (none selected) reaches all
		G.Do("click newUi/buttonHold", "wait 0.2");
		az = a.transform.position.z; bz = b.transform.position.z;
		G.Do("click newUi/buttonAdvance", "wait 1");
		Assert.True(a.transform.position.z > az + 1 && b.transform.position.z > bz + 1);
	}

	[Fact]
	public void Unlocking_a_unit_asks_and_spends_points() {
		// exactly two points and the sniper locked: the prompt, once
		G.Level("wsdA", 2, prefs: () => PlayerPrefs.SetInt("unlockPoints", 2));
		Assert.True(G.Active("panelUnlockUnit"));
		Assert.Contains("Tap a locked unit's button to unlock it", G.Text("panelUnlockUnit/labelMessage"));
		// With one point, the sniper click only shows a hint and pauses time. The sniper stays
		// locked after OK.
		PlayerPrefs.SetInt("unlockPoints", 1);
		G.Do("click " + Btn("sniper"));
		Assert.True(G.Active("panelHint"));
		Assert.Contains("You have 1 Unlock-Points", G.Text("panelHint/hintLabel"));
		Assert.Equal(0f, Time.timeScale);
		G.Do("click hintButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(G.Active(Btn("sniper", "lockedIcon")));
		G.Game.energy[0] = 1000;
		// A single unit shows that the tap recruited one unit and was not swallowed.
		G.Do("wait 0.2", "tap 640 360");	// the button's unused cancelTap eats no later tap
		Assert.Single(Units(1));

		PlayerPrefs.SetInt("unlockPoints", 3);
		G.Do("wait 0.2", "click " + Btn("sniper"));
		Assert.StartsWith("Do you want to pay 2 Unlock-Points", G.Text("panelHint/hintLabel"));
		Assert.True(G.Active("panelHint/confirmButton1"));
		Assert.Equal(0f, Time.timeScale);
		Assert.False(G.Active("panelUnlockUnit"));
		G.Do("click confirmButton1", "wait 0.1");
		Assert.False(G.Active("panelHint"));
		Assert.Equal(1f, Time.timeScale);
		// Paying 2 of the 3 points leaves 1 and stores unitUnlocked1 as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("unlockPoints"));
		Assert.Equal(1, PlayerPrefs.GetInt("unitUnlocked1"));
		Assert.False(G.Active(Btn("sniper", "lockedIcon")));
		Assert.Equal("140", G.Text(Btn("sniper", "costLabel")));
		G.Do("click " + Btn("sniper"));	// now it selects the sniper
		Assert.True(G.Active(Btn("sniper", "glow")));
		Assert.False(G.Active(Btn("infantry", "glow")));
	}

	[Fact]
	public void Economy_pays_owners_upgrades_and_hints_once() {
		G.Level("wsdB", 2, 2, prefs: () => PlayerPrefs.SetInt("upgradeFactoryButtonHintShown", 1));
		G.Do("wait 1");
		// Four home bases at 5/s each give 20/s. For the enemy, four bases and a factory at 5 each
		// make 25, and times 0.83 that is 20.75, shown as 21.
		Assert.Equal("20/s", G.Text("labelEnergyRate"));	// four home bases (a wide level)
		Assert.Equal("21/s", G.Text("labelRedEnergyRate"));	// four bases and a factory, times 0.83

		// the 200 and 500 hints: each once, stopping time until OK
		foreach (var h in new[] { (195f, "with 200 resources"), (495f, "With 500 resources") }) {
			G.Game.energy[0] = h.Item1;
			G.Do("wait 1");
			Assert.True(G.Active("panelHint"));
			Assert.Contains(h.Item2, G.Text("panelHint/hintLabel"));
			Assert.Equal(0f, Time.timeScale);
			G.Do("click hintButton", "wait 0.2");
			Assert.Equal(1f, Time.timeScale);
			G.Game.energy[0] = h.Item1;
			G.Do("wait 1");
			Assert.False(G.Active("panelHint"));
		}

		// an upgrade by tapping a home base, then by the button (another, lower-level one)
		var bases = GameUnit.mList.Where(u => u.team == 1).ToList();
		G.Game.energy[0] = 1000;
		G.Do(G.Tap(bases[0]));
		// The upgrade costs 200, less up to 1 of income gained during that frame.
		Assert.InRange(1000 - G.Game.energy[0], 199, 200);
		G.Do("wait 0.2");
		Assert.Equal(2, bases[0].mCtrl.level);
		Assert.Equal("-200", G.Text("labelNotification"));
		// The upgraded base brings the rate from 20 to 25, and a second upgrade brings it to 30.
		Assert.Equal("25/s", G.Text("labelEnergyRate"));
		float e = G.Game.energy[0];
		G.Game.notificationLabel.text = "";
		G.Do("click buttonUpgrade");
		Assert.Equal("-200", G.Text("labelNotification"));	// its cost exactly
		// The button upgrades a different, lower-level base. Up to 7 of income earned while it is
		// held makes the net drop between 193 and 200.
		Assert.InRange(e - G.Game.energy[0], 193, 200);	// less the income while the button is held
		G.Do("wait 0.2");
		Assert.Equal(2, bases[0].mCtrl.level);
		Assert.Equal(2, bases.Count(u => u.mCtrl.level == 2));
		Assert.Equal("30/s", G.Text("labelEnergyRate"));
		G.Game.energy[0] = 100;
		G.Do(G.Tap(bases[0]), "wait 0.2");
		Assert.Equal(2, bases[0].mCtrl.level);	// 500 needed for level 3
	}

	// frames until the condition holds, at most that many seconds
	static void Until(System.Func<bool> done, float seconds) {
		// Runs half a second at a time until the condition holds or the time runs out. For
		// example, 20 seconds allows at most 40 runs. The final assert fails a timeout.
		for (float t = 0; t < seconds && !done(); t += 0.5f) Engine.Run(0.5f);
		Assert.True(done());
	}

	[Fact]
	public void Battle_advances_fights_captures_and_wins() {
		G.Level("wsdA", 1, prefs: () => { PlayerPrefs.SetInt("200Hint", 1); PlayerPrefs.SetInt("500Hint", 1); });
		G.Game.energy[0] = 1000;
		// Five taps at x -4, -2, 0, 2 and 4, each at z 4, so the spawns do not overlap.
		for (int i = 0; i < 5; i++) G.Do(G.Tap(new Vector3(i * 2 - 4, 0, 4)), "wait 0.25");
		Assert.Equal(5, Units(1).Count);
		GameShip factory = GameUnit.mList.Single(u => u.name == "Factory");
		var homes = GameUnit.mList.Where(u => u.team == 2 && u.mCtrl.spawnPoint).ToList();
		// on to the neutral factory, meeting the enemy's first unit on the way
		Until(() => factory.team == 1, 20);
		Assert.True(Units(1).All(u => u.transform.position.z > 25));
		Assert.True(G.Logged("sound audioSpawnShip2") && G.Logged("sound audioShipDestroyed"));
		// All five of the player's units are still alive, so the destroyed ship logged above was
		// the enemy's.
		Assert.Equal(5, Units(1).Count(u => u.health.x > 0));	// the one that fell was the enemy's
		Assert.Equal("15/s", G.Text("labelEnergyRate"));
		// on to the enemy's home bases: taking one wins
		Until(() => G.Game.teamWon != 0, 40);
		Assert.Equal(1, G.Game.teamWon);
		// The win is checked together with at least one enemy home base now on team 1.
		Assert.Contains(homes, u => u.team == 1);
		Until(() => G.Active("panelEndLevel"), 10);
		Assert.Equal("Victory", G.Text("labelEndLevelMessage"));
	}
}

// Vector3 equality within a tolerance
class V3 : IEqualityComparer<Vector3> {
	/// <summary>
	/// Vectors count as equal when their distance is at or below this tolerance.
	/// </summary>
	readonly float tol;
	public V3(float tol) { this.tol = tol; }
	public bool Equals(Vector3 a, Vector3 b) => (a - b).magnitude <= tol;
	/// <summary>
	/// A constant hash puts all vectors in one bucket, so near-equal vectors that would hash apart
	/// are still compared by Equals.
	/// </summary>
	public int GetHashCode(Vector3 v) => 0;
}
