// Jobs 14-25 of the test issue: each through the host's scenes and typed commands.
using UnityEngine;
using Xunit;
using System.IO;
using System.Linq;

public class JobTests2 {
	internal static int Count(string part) => Engine.log.Count(l => l.Contains(part));
	internal static GameShip[] Units(int team) => GameUnit.mList.Where(u => u.team == team && u.mCtrl.canMove).ToArray();
	internal static GameShip[] Bases(int team) => GameUnit.mList.Where(u => u.team == team && u.mCtrl.spawnPoint).ToArray();
	// a returning player has seen the once-per-install hints that would stop time in long runs
	internal static void SeenHints() {
		foreach (string k in "200Hint 500Hint hardDifSelectedHintShown fastButtonHintShown".Split(' ')) PlayerPrefs.SetInt(k, 1);
	}
	static ShipController AiTarget() => G.Get<ShipController>(G.Game, "aiTarget");

	// runs frames; the AI's lowest energy and whether one of its units went for its target
	static (float low, bool targeted) RunAi(float seconds, System.Func<bool> until = null) {
		float low = 1e9f;
		bool targeted = false;
		for (int i = 0; i < seconds * 30 && (until == null || !until()); i++) {
			Engine.Step();
			low = Mathf.Min(low, G.Game.energy[1]);
			targeted |= AiTarget() && Units(2).Any(u => G.Get<ShipController>(u.mCtrl, "targetUnit") == AiTarget());
		}
		return (low, targeted);
	}

	[Fact]
	public void Ai_spawns_and_upgrades_within_its_energy_and_targets_per_difficulty() {
		G.Level("wsdB", 3, 4, prefs: SeenHints);
		G.Do("wait 3");
		// from medium up it picks the prize nearest its side on the player's (the neutral factory at z 70) and sends its units near it there
		Assert.Equal(70, AiTarget().transform.position.z);
		var run = RunAi(20);
		Assert.True(run.targeted);
		Assert.NotEmpty(Units(2));
		// a scripted windfall: it upgrades its structures and recruits up to the unit cap, never below zero
		G.Game.energy[1] = 2000;
		var more = RunAi(40, () => Units(2).Length > 20 && Bases(2).Any(u => u.mCtrl.level > 1));
		Assert.Contains(Bases(2), u => u.mCtrl.level > 1);
		Assert.True(Mathf.Min(run.low, more.low) >= 0);
		RunAi(3);
		Assert.Equal(21, Units(2).Length);

		// easy: no target
		G.Level("wsdB", 3, 2, prefs: SeenHints);
		run = RunAi(20);
		Assert.NotEmpty(Units(2));
		Assert.Null(AiTarget());
		Assert.False(run.targeted);
	}

	[Fact]
	public void Pause_resume_speed_steps_and_escape() {
		G.Level("wsdA", 1, prefs: SeenHints);
		G.Do("key Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.True(G.Active("panelPause"));
		G.Do("key Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.False(G.Active("panelPause"));
		G.Do("wait 0.5", "click buttonPause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(G.Active("panelPause"));
		Assert.False(G.Active("newUi"));
		G.Do("click panelPause/buttonResume");
		Assert.Equal(1, Time.timeScale);
		Assert.False(G.Active("panelPause"));
		Assert.True(G.Active("newUi"));
		// normal -> fast -> slow -> normal
		float[] steps = { 2, 0.5f, 1 };
		foreach (float step in steps) {
			G.Do("click buttonFastForward");
			Assert.Equal(step, Time.timeScale);
		}
	}

	[Fact]
	public void Camera_drag_pans_within_bounds_zoom_and_wheel_move_and_clamp() {
		G.Level("wsdA", 1);
		Transform cam = Camera.main.transform;
		Assert.Equal(new Vector3(0, 30, -12), cam.position);
		G.Do("drag 0 -100");	// 100 px up at 720 high: 15 units ahead; its release recruits nothing
		Assert.Equal(3, cam.position.z, 2);
		Assert.Empty(Units(1));
		G.Do("drag -4000 -4000");	// x to xMax-5, z to zMax-15
		Assert.Equal(new Vector3(15, 30, 55), cam.position);
		G.Do("drag 4000 4000");
		Assert.Equal(new Vector3(-15, 30, -15.5f), cam.position);
		// zoom in moves ahead along the view while above 15 high
		G.Do("click buttonZoomIn", "click buttonZoomIn");
		Assert.Equal(14.68f, cam.position.y, 2);
		G.Do("click buttonZoomIn");
		Assert.Equal(14.68f, cam.position.y, 2);
		Assert.Empty(Units(1));	// a button's own release is no tap, and the next tap recruits
		G.Do("wait 0.2", "tap 640 360");
		Assert.Single(Units(1));
		// the wheel zooms out while below 40 high; the depth bounds follow the zoom
		for (int i = 0; i < 5; i++) G.Do("wheel -1");
		Assert.Equal(45.32f, cam.position.y, 2);
		Assert.Equal(-30, G.Game.zoom);
		G.Do("drag 0 -4000");
		Assert.Equal(37, cam.position.z, 2);
		G.Do("wheel 1");
		Assert.Equal(37.66f, cam.position.y, 2);
	}

	[Fact]
	public void Help_opens_pages_set_the_way_back_done_and_escape_close() {
		G.Menu();
		G.Do("click panelMainMenu/buttonHelp");
		Assert.True(G.Active("helpPanel") && G.Active("helpPanelMain"));
		Assert.False(G.Active("helpPanelBasics"));
		Assert.True(Camera.main.farClipPlane < 1);
		G.Do("click helpPanelMain/buttonUnits");	// a page button opens its page in the main page's place
		Assert.True(G.Active("helpPanelUnits"));
		Assert.False(G.Active("helpPanelMain"));
		Assert.Equal(GameScript.BackButtonAction.goToHelpMain, GameScript.backButtonAction);
		G.Do("click buttonDone");	// Done on a page: back to the main page
		Assert.True(G.Active("helpPanelMain"));
		Assert.False(G.Active("helpPanelUnits"));
		Assert.Equal(GameScript.BackButtonAction.hideHelp, GameScript.backButtonAction);
		G.Do("click buttonBasics");
		Assert.True(G.Active("helpPanelBasics"));
		G.Do("key Escape");	// so does Escape
		Assert.True(G.Active("helpPanelMain"));
		G.Do("click buttonDone");
		Assert.False(G.Active("helpPanel"));
		Assert.Equal(150, Camera.main.farClipPlane);
		// in a level, from the pause panel: Escape closes help back to the pause panel
		G.Level("wsdA", 1);
		G.Do("key Escape", "click panelPause/buttonHelp");
		Assert.True(G.Active("helpPanel"));
		Assert.False(G.Active("panelPause"));
		G.Do("key Escape");
		Assert.False(G.Active("helpPanel"));
		Assert.True(G.Active("panelPause"));
		Assert.Equal(GameScript.BackButtonAction.pause, GameScript.backButtonAction);
	}

	[Fact]
	public void Hints_once_per_install_force_always_level_hint_on_first_play_ok_restores() {
		G.Level("wsdA", 2, 3, true, SeenHints);
		G.Do("click buttonFastForward", "wait 3");
		Assert.True(G.Active("panelHint"));
		Assert.StartsWith("Factories you capture", G.Text("hintLabel"));
		Assert.Equal(0, Time.timeScale);
		G.Do("click hintButton");
		Assert.False(G.Active("panelHint"));
		Assert.Equal(2, Time.timeScale);
		Assert.True(G.Active("newUi"));
		// once per install: the order buttons' hint
		G.Do("click buttonHold");
		Assert.True(G.Active("panelHint"));
		Assert.StartsWith("These three buttons", G.Text("hintLabel"));
		G.Do("click hintButton", "click buttonHold");
		Assert.False(G.Active("panelHint"));
		// "force" always: a locked unit's button, twice
		G.Do("click sniper");
		Assert.StartsWith("You don't have enouch", G.Text("hintLabel"));
		G.Do("click hintButton", "click sniper");
		Assert.True(G.Active("panelHint"));
		G.Do("click hintButton");
		// a notification hides after its time
		G.Do("click buttonFastForward", "click buttonFastForward", "wait 0.2", "tap 640 360");	// at normal speed again
		Assert.True(G.Active("labelNotification"));
		Assert.Equal("-100", G.Text("labelNotification"));
		G.Do("wait 1.6");
		Assert.False(G.Active("labelNotification"));
		// a replay shows no level hint
		G.Level("wsdA", 2);
		G.Do("wait 3");
		Assert.False(G.Active("panelHint"));
	}

	[Fact]
	public void Tutorial_walks_its_steps_to_the_battle() {
		G.Level("wsdA", 1, 0, true);
		Assert.False(G.Active("panelDifficulty"));
		G.Do("wait 1.2");
		Assert.StartsWith("Welcome commander!", G.Text("labelTutorial"));
		Assert.True(G.Active("buttonTutorialNext"));
		Assert.False(G.Active("buttonPause"));
		G.Do("click buttonTutorialNext");
		Assert.StartsWith("Drag up and down", G.Text("labelTutorial"));
		Assert.True(G.Active("Tut1/arrow"));
		G.Do("drag 0 -100", "drag 0 100", "wait 1");
		Assert.StartsWith("Both teams resources", G.Text("labelTutorial"));
		G.Do("click buttonTutorialNext");
		Assert.Equal(100, G.Game.energy[0]);
		Assert.True(G.Active("Tut2/arrow"));
		G.Do("wait 0.2", "tap 640 360");
		Assert.Single(Units(1));
		Assert.StartsWith("During play you can select", G.Text("labelTutorial"));
		G.Do("wait 7.2");	// 2 s, then 5 s
		Assert.StartsWith("With 200 gold you can upgrade", G.Text("labelTutorial"));
		Assert.Empty(Units(1));
		GameShip home = Bases(1)[0];
		G.Do(G.Tap(home));
		Assert.Equal(2, home.mCtrl.level);
		Assert.Equal(0, G.Game.energy[0]);
		Assert.StartsWith("This level 2 base", G.Text("labelTutorial"));
		G.Do("click buttonTutorialNext", "wait 0.1");
		Assert.StartsWith("Once you get 500", G.Text("labelTutorial"));
		G.Do("click buttonTutorialNext");
		Assert.StartsWith("Scroll up", G.Text("labelTutorial"));
		G.Do("drag 0 -440");	// the view 66 ahead: within 18 of the enemy's edge
		Assert.StartsWith("This is your enemy's home base", G.Text("labelTutorial"));
		G.Do("click buttonTutorialNext", "click buttonTutorialNext");
		Assert.StartsWith("Start by recruiting", G.Text("labelTutorial"));
		G.Do("wait 0.2", "tap 640 360");
		Assert.Equal("The battle begins!", G.Text("labelTutorial"));
		Assert.Single(Units(1));
		G.Do("wait 2.1");
		Assert.Equal(0, G.Get<int>(G.Game, "tutorialStep"));
		Assert.Equal("", G.Text("labelTutorial"));
		Assert.False(G.Active("buttonTutorialNext") || G.Active("tutorialBackdrop"));
		Assert.True(G.Active("panelDifficulty"));	// the battle starts as a level does
		G.Do("click buttonDifficulty3");
		Assert.True(G.Active("newUi") && G.Active("buttonPause"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void End_of_level_panel_progress_and_its_buttons() {
		G.Level("wsdA", 3, 4);
		G.Do("send _Game notifyTeamWon 1", "wait 5");
		Assert.True(G.Active("panelEndLevel"));
		Assert.False(G.Active("panelInGame"));
		Assert.Equal("Victory", G.Text("labelEndLevelMessage"));
		Assert.Equal("Unit unlock points: 1", G.Text("labelEndLevelMessage2"));
		Assert.True(G.Active("buttonNextLevel"));
		Assert.Equal(0, Time.timeScale);
		Assert.True(G.Logged("flurry logEvent PlayerWonwsdA03"));
		Assert.Equal(4, PlayerPrefs.GetInt("levelsUnlockedwsdA"));
		Assert.Equal(1, PlayerPrefs.GetInt("levelsUnlockedwsdB"));	// the world's last level opens the next
		Assert.Equal(4, PlayerPrefs.GetInt("difBeatenwsdA3"));
		Assert.Equal(1, PlayerPrefs.GetInt("totalWon"));
		// Restart: the same level again
		G.Do("click panelEndLevel/buttonRestart", "wait 0.5");
		Assert.Equal(2, Engine.log.Count(l => l == "wsdA03"));
		Assert.True(G.Active("panelDifficulty"));
		G.Do("click buttonDifficulty3", "send _Game notifyTeamWon 2", "wait 5");
		Assert.Equal("Defeat", G.Text("labelEndLevelMessage"));
		Assert.False(G.Active("buttonNextLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("totalLost"));
		Assert.Equal(4, PlayerPrefs.GetInt("difBeatenwsdA3"));
		G.Do("send _Game loadMainMenu", "wait 0.2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Next level
		G.Level("wsdA", 1);
		G.Do("send _Game notifyTeamWon 1", "wait 5", "click buttonNextLevel", "wait 0.2");
		Assert.True(G.Logged("wsdA02"));
		Assert.Equal(2, PlayerPrefs.GetInt("levelNum"));
		// Next after a world's last level: the next world's first; after the last world's, the menu
		G.Level("wsdA", 3);
		G.Do("send _Game notifyTeamWon 1", "wait 5", "click buttonNextLevel", "wait 0.2");
		Assert.True(G.Logged("wsdB01"));
		Assert.True(G.Active("themedesert"));
		Assert.False(G.Logged("Level file not found"));
		G.Level("wsdrandB", 40);
		G.Do("send _Game notifyTeamWon 1", "wait 5", "click buttonNextLevel", "wait 0.2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	static void WonAndLeaving(int counted) {
		G.Level("wsdA", 1, prefs: () => PlayerPrefs.SetInt("levelSinceFeedbackPrompt", counted));
		G.Do("send _Game notifyTeamWon 1", "wait 5", "click buttonNextLevel");
	}

	[Fact]
	public void Feedback_prompt_rate_message_never_and_share() {
		WonAndLeaving(5);
		Assert.True(G.Active("panelFeedback"));
		Assert.Equal("Are you enjoying the game?", G.Text("labelMessage"));
		Assert.False(G.Logged("scene SceneLoader"));
		G.Do("click buttonYes", "wait 0.2");
		Assert.StartsWith("Great!", G.Text("labelMessage"));
		G.Do("click buttonYes", "wait 0.2");
		Assert.True(G.Logged("open url https://play.google.com/store/apps/details?id=com.partnerstudio.warshowdown&reviewId=0"));
		Assert.Equal("linkedToReview", PlayerPrefs.GetString("feedback"));
		Assert.True(G.Logged("scene SceneLoader"));

		WonAndLeaving(5);
		G.Do("click buttonNo");
		Assert.StartsWith("Sorry.", G.Text("labelMessage"));
		G.Do("click buttonYes");
		Assert.True(G.Logged("open url mailto:feedback@studio.example?subject=WAR_Showdown"));
		Assert.Equal("linkedToEmail", PlayerPrefs.GetString("feedback"));

		WonAndLeaving(5);
		G.Do("click buttonNever");
		Assert.Equal("never", PlayerPrefs.GetString("feedback"));
		Assert.True(G.Logged("scene SceneLoader"));

		// sharing: only when the build enables it; it counts only then
		foreach (bool enabled in new[] { false, true }) {
			G.Level("wsdA", 1, prefs: () => { PlayerPrefs.SetString("feedback", "never"); PlayerPrefs.SetInt("levelSinceSharedPrompt", 7); });
			G.Game.sharingEnabled = enabled;
			G.Do("send _Game notifyTeamWon 1", "wait 5", "click buttonNextLevel");
			Assert.Equal(enabled, G.Active("shareButton"));
			Assert.Equal(enabled ? 0 : 7, PlayerPrefs.GetInt("levelSinceSharedPrompt"));
		}
		Assert.False(G.Active("buttonYes"));
		Assert.Equal("Help us continue making games\nby sharing WAR! Showdown\nwith your friends?", G.Text("labelMessage"));
		G.Do("click buttonNever");
		Assert.Equal("never", PlayerPrefs.GetString("shared"));
	}

	[Fact]
	public void Links_open_their_urls() {
		G.Menu();
		G.Do("click buttonTwitter", "click buttonViewHelp");
		Assert.True(G.Logged("open url https://twitter.com/ExampleStudio"));
		Assert.True(G.Logged("open url http://www.studio.example/PiratesShowdownHelp.php"));
	}

	[Fact]
	public void Debug_build_unlock_all_end_keys_speed_keys_and_secret_taps() {
		G.Menu();
		Assert.Null(Host.Find("buttonUnlockAll"));	// not in a release build
		// the secret: more than twenty taps alternating at the left and right edges of the settings toggle it and reload
		foreach (int mode in new[] { 1, 0 }) {
			for (int i = 0; i < 21; i++) G.Do("wait 0.1", i % 2 == 0 ? "tap 50 360" : "tap 1230 360");
			G.Do("wait 0.1");
			Assert.Equal(mode, PlayerPrefs.GetInt("debugMode"));
			Assert.Equal(GameScript.DEBUG_BUILD, Host.Find("buttonUnlockAll") != null);
			if (mode == 1) Assert.True(GameScript.DEBUG_BUILD);
		}
		Assert.Equal(3, Count("scene MainMenu"));

		G.Menu(() => PlayerPrefs.SetInt("debugMode", 1));
		G.Do("click buttonUnlockAll", "wait 0.2");
		Assert.Equal(40, PlayerPrefs.GetInt("levelsUnlockedwsdB"));
		Assert.Equal(1000, PlayerPrefs.GetInt("unlockPoints"));
		Assert.Equal(2, Count("scene MainMenu"));
		Assert.True(Host.Find("buttonWorld2").GetComponent<UIButton>().isEnabled);

		G.Level("wsdA", 1);
		G.Do("key W");
		Assert.Equal(0, G.Game.teamWon);	// a release build ignores the keys
		GameScript.DEBUG_BUILD = true;
		G.Do("key Alpha2");
		Assert.Equal(0.25f, Time.timeScale);
		G.Do("key Alpha4");
		Assert.Equal(2, Time.timeScale);
		G.Do("key Alpha1");
		Assert.Equal(0, Time.timeScale);
		G.Do("key Alpha1");
		Assert.Equal(0.1f, Time.timeScale);
		G.Do("key Alpha3");
		Assert.Equal(1, Time.timeScale);
		G.Do("key W");
		Assert.Equal(1, G.Game.teamWon);
		G.Level("wsdA", 1);
		GameScript.DEBUG_BUILD = true;
		G.Do("key L");
		Assert.Equal(2, G.Game.teamWon);
	}

	[Fact]
	public void Level_dump_rebuilds_the_same_and_a_missing_file_logs() {
		string dir = Path.Combine(Path.GetTempPath(), "levels" + System.Guid.NewGuid().ToString("N"));
		string root = Resources.root;
		try {
			// a level placed in the scene with saveLevels ticked: Start prints it
			G.Boot();
			PlayerPrefs.SetString("levelPrefix", "wsdB");
			PlayerPrefs.SetInt("levelNum", 9);
			Application.LoadLevel("warShowdown");
			Engine.Step();
			Host.Find("_Game").GetComponent<GameScript>().saveLevels = true;
			G.Do("send _LevelLoader readLevelFile wsdB3");
			string dump = Engine.log.Last(l => l.StartsWith("<level>"));
			Assert.Contains("<xRange>55</xRange>", dump);
			Assert.Contains("<object><prefab>Factory</prefab><x>0</x><z>70</z><team>0</team><level>2</level></object>", dump);
			Assert.Equal(6, dump.Split("<object>").Length - 1);
			// loadLevel reads it back: the same level
			Directory.CreateDirectory(Path.Combine(dir, "Levels"));
			File.WriteAllText(Path.Combine(dir, "Levels", "dump.xml"), dump);
			Resources.root = dir;
			G.Boot();
			PlayerPrefs.SetString("levelPrefix", "wsdB");
			PlayerPrefs.SetInt("levelNum", 9);
			Application.LoadLevel("warShowdown");
			Engine.Step();
			GameScript g = Host.Find("_Game").GetComponent<GameScript>();
			g.loadLevel = true;
			g.loadLevelName = "dump";
			G.Do("wait 0.2", "send _LevelLoader saveLevelFile");
			Assert.Equal(dump, Engine.log.Last(l => l.StartsWith("<level>")));
			Assert.Equal(140, G.Game.zMax);
			Assert.False(G.Logged("Error"));
		} finally {
			Resources.root = root;
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
		}
		G.Level("wsdA", 9);
		Assert.True(G.Logged("Error: Level file not found: Levels/wsdA9"));
	}

	[Fact]
	public void Launch_ad_analytics_and_trial() {
		G.Menu();
		G.Do("wait 1");
		Assert.True(G.Logged("flurry startSession YOUR_FLURRY_API_KEY_WSD_KIWI False"));
		Assert.False(G.Logged("flurry displayAd"));	// no ad before the first win
		G.Menu(() => { PlayerPrefs.SetInt("totalWon", 1); PlayerPrefs.SetInt("wonInARow", 1); });
		G.Do("wait 0.2");
		Assert.Equal(1, Count("flurry displayAd startup INTERSTITIAL_OVERALL 1000"));
		G.Do("wait 2");
		Assert.Equal(1, Count("flurry displayAd"));
		// the free build stays out of the trial; a paid one's trial shows its button
		G.Do("click buttonPlay");
		Assert.False(GameScript.trialMode);
		Assert.False(G.Active("buttonTrial"));
		G.Game.freeVersion = false;
		G.Do("click buttonWorld1");
		Assert.True(GameScript.trialMode);
		Assert.True(G.Active("buttonTrial"));
		// a level's events
		G.Level("wsdB", 2);
		Assert.True(G.Logged("flurry logEvent LevelLoadedwsdB02"));
		Assert.True(G.Logged("flurry logEvent AIScaleFactor AIScaleFactor=01.00"));
	}
}
