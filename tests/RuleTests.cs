// The rules, branches and error paths the jobs rest on; GameScript's private ones by reflection inside a built scene.
using UnityEngine;
using Xunit;
using System.Linq;
using System.Reflection;

public class RuleTests {
	static object Call(string method, params object[] args) =>
		typeof(GameScript).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(G.Game, args);
	static float Z(float x, float z) => (float)Call("findSpawnZForPos", new Vector3(x, 0, z));
	static GameShip Piece(string name, int team) => GameUnit.mList.First(u => u.name == name && u.team == team);

	[Fact]
	public void TinyXmlReader_trims_content_reads_closing_tags_and_stops_at_its_ending_tag() {
		var r = new TinyXmlReader("<level>\n\t<x> 5 </x><hint a=\"1\">two words</hint><object><prefab>Factory</prefab></object><z>1</z></level>");
		Assert.True(r.Read() && r.isOpeningTag && r.tagName == "level");
		Assert.True(r.Read() && r.tagName == "x");
		Assert.Equal("5", r.content);
		Assert.True(r.Read());
		Assert.False(r.isOpeningTag);
		Assert.Equal("x", r.tagName);
		Assert.True(r.Read() && r.tagName == "hint");	// the name ends at a space
		Assert.Equal("two words", r.content);
		r.Read();
		Assert.True(r.Read() && r.tagName == "object");
		Assert.True(r.Read("object") && r.tagName == "prefab" && r.content == "Factory");
		Assert.True(r.Read("object"));	// </prefab>
		Assert.False(r.Read("object"));	// </object>
		Assert.True(r.Read() && r.tagName == "z" && r.content == "1");
		Assert.True(r.Read() && r.Read() && !r.isOpeningTag && r.tagName == "level");
		Assert.False(r.Read());
		r = new TinyXmlReader("<x><x>1</x>");
		Assert.True(r.Read("x") && r.Read("x"));	// opening tags of that name go on
		Assert.False(r.Read("x"));
		Assert.False(new TinyXmlReader("<a>no closing tag").Read());
		Assert.False(new TinyXmlReader("no tags").Read());
	}

	[Fact]
	public void DifficultyPopup_numbers_its_names_and_unknown_ones_as_balanced() {
		string[] names = { "Balanced", "Easiest (Adaptive)", "Easy (Adaptive)", "Normal (Adaptive)", "Hard (Adaptive)", "Harder (Adaptive)" };
		for (int i = 0; i < names.Length; i++) Assert.Equal(i, DifficultyPopup.getDifficultyNum(names[i]));
		Assert.Equal(0, DifficultyPopup.getDifficultyNum("Balanced(Easy)"));
		Assert.Equal(0, DifficultyPopup.getDifficultyNum("Normal"));
		Assert.Equal(0, DifficultyPopup.getDifficultyNum(""));
	}

	[Fact]
	public void RoundToMultiple_rounds_to_nearest_and_halves_toward_zero() {
		G.Level("wsdA", 1);
		float[] n = { 0, 2.5f, 2.6f, 7.5f, 7.6f, 12, 13, -2.5f, -7, -7.5f, -7.6f };
		float[] want = { 0, 0, 5, 5, 10, 10, 15, 0, -5, -5, -10 };
		for (int i = 0; i < n.Length; i++) Assert.Equal(want[i], (float)Call("roundToMultiple", n[i], 5f));
	}

	[Fact]
	public void SpawnZ_player_in_front_of_its_foremost_base_ai_in_front_of_its_own() {
		G.Level("wsdA", 1);
		GameShip[] home = JobTests2.Bases(1);
		Assert.Equal(6, Z(0, 13));	// bases at z 2: 4 ahead of them
		Assert.Equal(0, Z(0, 1));	// a tap behind them: zMin
		home[0].transform.position = new Vector3(-8, 0, 30);
		Assert.Equal(34, Z(0, 40));
		Assert.Equal(6, Z(0, 20));
		home[0].beingCaptured = true;
		Assert.Equal(6, Z(0, 40));
		home[1].team = 2;	// taken: no longer the player's
		Assert.Equal(0, Z(0, 40));

		G.Level("wsdB", 1);
		// the AI's bases stand at z 68 (zMax 70); its target: the neutral mortar at z 35, a long-range gun beating the factory at 45
		Assert.Equal(62, (float)Call("findSpawnZForAIWarSD", new object[] { null }));
		Assert.Equal("Mortar", G.Get<ShipController>(G.Game, "aiTarget").name);
		GameObject hint = new GameObject("AISpawn1");
		hint.transform.position = new Vector3(0, 0, 65);
		Assert.Equal(70, (float)Call("findSpawnZForAIWarSD", hint));	// a spawn hint already at the front: only its x counts
		GameShip mortar = Piece("Mortar", 0);
		mortar.transform.position = new Vector3(0, 0, 75);	// a target behind its bases: it spawns from the back
		Assert.Equal(70, (float)Call("findSpawnZForAIWarSD", new object[] { null }));
		mortar.transform.position = new Vector3(0, 0, 35);
		JobTests2.Bases(1)[0].transform.position = new Vector3(0, 0, 75);	// the player's structure behind its line (62 + 10)
		Assert.Equal(70, (float)Call("findSpawnZForAIWarSD", new object[] { null }));
		Assert.Equal(75, G.Get<GameShip>(G.Game, "targetBehindFronLineAI").transform.position.z);
		JobTests2.Bases(1)[0].transform.position = new Vector3(-8, 0, 2);
		PlayerPrefs.SetInt("newDifficulty", 2);	// easy: no target, no forward spawn
		Assert.Equal(70, (float)Call("findSpawnZForAIWarSD", new object[] { null }));
		Assert.Null(G.Get<ShipController>(G.Game, "aiTarget"));
	}

	[Fact]
	public void Enemy_spawn_leaves_the_players_next_tap_working() {
		G.Level("wsdA", 2);
		G.Game.energy[0] = G.Game.energy[1] = 1000;
		Call("spawnShip2", 0f, 70f);
		Assert.Single(JobTests2.Units(2));
		G.Do(G.Tap(new Vector3(0, 0, 4)));
		Assert.Single(JobTests2.Units(1));
	}

	[Fact]
	public void IsTooCloseToFeature_keeps_ten_from_pieces_and_twenty_from_others() {
		G.Level("wsdA", 1);
		// the random template: shipyards at z 90 and 160, a row of pieces 4 apart at z -100
		ObjectList list = G.Game.randLevelParent.Find("_rand").GetComponent<ObjectList>();
		bool Near(float x, float z) => (bool)Call("isTooCloseToFeature", new Vector3(x, 0, z), list);
		Assert.True(Near(0, 95));
		Assert.False(Near(0, 101));
		Assert.True(Near(-2, -91));
		Assert.False(Near(-2, -89));
		Transform rock = new GameObject("rock").transform;	// a feature that is no piece
		rock.position = new Vector3(0, 0, 40);
		list.objs[0] = rock;
		Assert.True(Near(0, 59));
		Assert.False(Near(0, 61));
	}

	[Fact]
	public void Resource_upgrade_costs_the_cheapest_and_picks_the_lowest_level_it_can_pay() {
		G.Level("wsdA", 1);
		GameShip[] home = JobTests2.Bases(1);
		GameShip factory = Piece("Factory", 0);
		Assert.Equal(200, G.Game.minCostToUpgradeResource());
		home[0].mCtrl.setLevel(2);
		Assert.Equal(200, G.Game.minCostToUpgradeResource());
		home[1].mCtrl.setLevel(2);
		Assert.Equal(500, G.Game.minCostToUpgradeResource());
		factory.team = 1;	// the player's now, at level 1, but being taken back
		factory.beingCaptured = true;
		Assert.Equal(500, G.Game.minCostToUpgradeResource());
		// 300 pays no level-2 upgrade
		G.Game.energy[0] = 300;
		G.Game.upgradeBestResource();
		Assert.Equal(300, G.Game.energy[0]);
		Assert.Equal(1, factory.mCtrl.level);
		// of those it can pay, the lowest level, then the nearest
		factory.beingCaptured = false;
		home[1].mCtrl.setLevel(1);
		G.Game.energy[0] = 600;
		G.Game.upgradeBestResource();
		Assert.Equal(400, G.Game.energy[0]);
		Assert.Equal(2, home[1].mCtrl.level);
		Assert.Equal(1, factory.mCtrl.level);
		home[0].mCtrl.setLevel(1);
		factory.transform.position = new Vector3(0, 0, 1);	// nearer than the bases
		G.Game.upgradeBestResource();
		Assert.Equal(2, factory.mCtrl.level);
		Assert.Equal(1, home[0].mCtrl.level);
		Assert.Equal("-200", G.Text("labelNotification"));
		foreach (GameShip s in home.Append(factory)) s.mCtrl.setLevel(3);
		Assert.Equal(0, G.Game.minCostToUpgradeResource());
		G.Game.energy[0] = 5000;
		G.Game.upgradeBestResource();
		Assert.Equal(5000, G.Game.energy[0]);
	}

	[Fact]
	public void BackButton_table_help_quit_exit_and_tutorial() {
		G.Menu();
		G.Do("click panelMainMenu/buttonHelp", "key Escape");
		Assert.False(G.Active("helpPanel"));
		Assert.Equal(GameScript.BackButtonAction.quit, GameScript.backButtonAction);
		G.Do("key Escape");
		Assert.True(Engine.quitRequested);

		// the difficulty panel open: Escape leaves the level
		G.Level("wsdA", 1, 0);
		Assert.True(G.Active("panelDifficulty"));
		G.Do("key Escape", "wait 0.2");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// in the tutorial Escape leaves whatever the table says
		G.Level("wsdA", 1, 0, true);
		GameScript.backButtonAction = GameScript.BackButtonAction.pause;
		G.Do("wait 1", "key Escape", "wait 0.2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LoadSceneLoader_counts_exits_to_the_feedback_and_share_prompts() {
		G.Level("wsdA", 1);
		int Fb() => PlayerPrefs.GetInt("levelSinceFeedbackPrompt");
		PlayerPrefs.SetInt("levelSinceFeedbackPrompt", 5);
		G.Game.loadSceneLoader();	// counted, but no prompt without a win
		Assert.Equal(6, Fb());
		Assert.False(G.Active("panelFeedback"));
		G.Do("send _Game notifyTeamWon 1");
		PlayerPrefs.SetInt("levelSinceFeedbackPrompt", 4);
		G.Game.loadSceneLoader();
		Assert.False(G.Active("panelFeedback"));
		G.Game.loadSceneLoader();	// the sixth counted exit, won: the prompt, the count starts over
		Assert.True(G.Active("panelFeedback"));
		Assert.Equal(0, Fb());
		PlayerPrefs.SetString("feedback", "never");
		G.Game.loadSceneLoader();
		Assert.Equal(0, Fb());

		// sharing: counted while enabled and not yet shared; the prompt after more than six
		G.Game.sharingEnabled = true;
		PlayerPrefs.SetInt("levelSinceSharedPrompt", 6);
		G.Game.loadSceneLoader();
		Assert.Equal(7, PlayerPrefs.GetInt("levelSinceSharedPrompt"));
		Assert.False(G.Active("shareButton"));
		G.Game.loadSceneLoader();
		Assert.True(G.Active("shareButton"));
		Assert.Equal(0, PlayerPrefs.GetInt("levelSinceSharedPrompt"));
		PlayerPrefs.SetString("shared", "never");
		G.Game.loadSceneLoader();
		Assert.Equal(0, PlayerPrefs.GetInt("levelSinceSharedPrompt"));
	}

	[Fact]
	public void ClampCamPos_keeps_the_camera_inside_the_field_shifted_by_zoom() {
		G.Level("wsdB", 2);	// 55 wide: the level starts zoomed out twice
		Assert.Equal(-20, G.Game.zoom);
		Transform cam = Camera.main.transform;
		float y = cam.position.y;
		cam.position = new Vector3(100, y, 100);
		G.Game.clampCamPos();
		Assert.Equal(50, cam.position.x);
		Assert.Equal(43, cam.position.z, 3);
		cam.position = new Vector3(-100, y, -100);
		G.Game.clampCamPos();
		Assert.Equal(-50, cam.position.x);
		Assert.Equal(-27.5f, cam.position.z, 3);
		cam.position = new Vector3(3, y, 10);
		G.Game.clampCamPos();
		Assert.Equal(new Vector3(3, y, 10), cam.position);
	}
}
