// host/ plays the engine's part: these builders make what the game's scene files would hold,
// objects and the inspector's field values, with blank placeholder art.
using UnityEngine;
using System.Collections.Generic;

public static class Scenes {
	static readonly string[] unitTypes = { "infantry", "sniper", "grenadier", "chopper", "tank", "mortarTank" };
	static readonly string[] worlds = { "wsdA", "wsdB", "wsdrandA", "wsdrandB" };
	static GameScriptWarSD sd;	// the scene being built's, for the prefabs' shadow material

	public static void Register() {
		// Each scene name maps to a builder, so Application.LoadLevel with one of these four names
		// runs that builder; the splash screen and scene loader are each a single root object
		// carrying their script.
		Engine.RegisterScene("SplashScreen", () => Obj("SplashScreen", null).AddComponent<SplashScreen>());
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("SceneLoader", () => Obj("_SceneLoader", null).AddComponent<SceneLoader>());
		Engine.RegisterScene("warShowdown", Level);
	}

	// ---- builder helpers
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		if (parent) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
	static T Add<T>(string name, Transform parent, float x = 0, float y = 0, float z = 0) where T : Component {
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}
	/// <summary>
	/// Passing active false hides the panel and, with it, everything later built under it, which
	/// then counts as inactive in the hierarchy until something shows the panel.
	/// </summary>
	static Transform Panel(string name, Transform parent, bool active = true) {
		UIPanel p = Add<UIPanel>(name, parent);
		p.gameObject.SetActive(active);
		return p.transform;
	}
	static UILabel Label(string name, Transform parent, string text = "") {
		UILabel l = Add<UILabel>(name, parent);
		l.text = text;
		return l;
	}
	static UIButton Button(string name, Transform parent) {
		return Add<UIButton>(name, parent);
	}
	/// <summary>
	/// Returns the added script, not the UIButton; callers that need the button take it back with
	/// GetComponent&lt;UIButton&gt;(), as for the pause button and the world buttons.
	/// </summary>
	static T Button<T>(string name, Transform parent) where T : Component {
		return Button(name, parent).gameObject.AddComponent<T>();
	}
	// NGUI's button message: a click sends method to target
	static T Send<T>(T button, GameObject target, string method) where T : Component {
		UIButtonMessage m = button.gameObject.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = method;
		return button;
	}
	// NGUI's button activate: a click shows (state true) or hides target
	static T Show<T>(T button, Transform target, bool state) where T : Component {
		UIButtonActivate a = button.gameObject.AddComponent<UIButtonActivate>();
		a.target = target.gameObject;
		a.state = state;
		return button;
	}
	static UISprite Sprite(string name, Transform parent, bool active = true) {
		UISprite s = Add<UISprite>(name, parent);
		s.gameObject.SetActive(active);
		return s;
	}

	// ---- what both scenes hold: "_Game", "_Conf", "_Quality", the world guides, groundIndicator and GameScript's UI
	static GameScript Game(int levelType, out Transform ui) {
		// levelType 0 marks the menu and 1 a level; GameScript reads it, for example notifyTeamWon
		// does nothing at 0 and unpause only restores the level's controls when it is not 0.
		Add<LevelConf>("_Conf", null).levelType = levelType;
		Add<QualityScript>("_Quality", null);
		GameObject go = Obj("_Game", null);
		GameScript g = go.AddComponent<GameScript>();
		go.AddComponent<AudioSource>();
		// Kept in sd because Piece reads its unitShadow when the level's prefabs are built, so
		// Game must run before Unit or Structure.
		sd = go.AddComponent<GameScriptWarSD>();
		sd.unitTarget = new Material("unitTarget");
		sd.unitSelected = new Material("unitSelected");
		sd.unitShadow = new Material("unitShadow");
		// Empty defaults so the menu has no null arrays; Level replaces unitButtons and
		// themeParents with its own.
		g.selectedUnits = new List<ShipController>();
		g.unitButtons = new UIButton[0];
		g.themeParents = new Transform[0];
		g.ambientLight = new Color(0.6f, 0.6f, 0.6f, 1);
		// every clip field gets a blank clip of its name; the FX and indicator prefabs are empty assets
		foreach (var f in typeof(GameScript).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(g, new AudioClip(f.Name));
		// bgMusic is an array, so the AudioClip loop above skips it and it is set here.
		g.bgMusic = new[] { new AudioClip("bgMusic2"), new AudioClip("bgMusic3") };
		// Each name is looked up as a public GameScript field; a name with no such field makes
		// GetField return null and SetValue then throws.
		foreach (string fx in "LaunchIndicator LaunchIndicator2 UpgradeFX SpawnShipFX destroyedFX buildingDestroyedFX splashFX splashBigFX hudPrefab".Split(' '))
			typeof(GameScript).GetField(fx).SetValue(g, Engine.Prefab(fx).transform);
		// The two world guides stand either side of the centre, at x -22 and 22, 30 ahead.
		g.firstWorldGuide1 = Obj("firstWorldGuide1", null, -22, 0, 30).transform;
		g.firstWorldGuide2 = Obj("firstWorldGuide2", null, 22, 0, 30).transform;
		GameObject ind = Obj("groundIndicator", null);
		ind.AddComponent<Renderer>().material = new Material("groundIndicator");
		// The ground indicator starts hidden.
		ind.SetActive(false);
		g.groundIndicator = ind.transform;

		// The UI root goes back to the caller through ui, so each scene adds its own panels beside
		// these.
		ui = Add<UIRoot>("UI Root (2D)", null).transform;
		g.uiPanel = Panel("panelHud", ui).gameObject;
		// The health label prefab gets a UILabel so instances copied from it carry one.
		g.healthLabelPrefab = Engine.Prefab("healthLabel");
		g.healthLabelPrefab.AddComponent<UILabel>();

		// the level's HUD (hidden in the menu by Start)
		Transform p = Panel("panelInGame", ui);
		g.panelInGame = p.GetComponent<UIPanel>();
		g.resourceLabel = Label("labelResources", p);
		g.resourceLabel2 = Label("labelEnergyRate", p);
		sd.labelRedCurrentRes = Label("labelRedResources", p);
		sd.labelRedEnergyRate = Label("labelRedEnergyRate", p);
		// Button<ButtonPause> returns the ButtonPause script, hence the GetComponent for the
		// UIButton field.
		g.pauseButton = Button<ButtonPause>("buttonPause", p).GetComponent<UIButton>();
		// the level's buttons that leave time running tell the game, so their touch's release is no tap
		g.fastForwardButton = Send(Send(Button("buttonFastForward", p), go, "fastForwardButtonPressed"), go, "buttonPressed");
		Send(Button("buttonZoomIn", p), go, "zoomInButtonPressed");
		Send(Button("buttonZoomOut", p), go, "zoomOutButtonPressed");
		g.notificationLabel = Label("labelNotification", p);
		g.hintLabelInGame = Label("labelTutorial", p);
		g.tutorialNextButton = Send(Button("buttonTutorialNext", p), go, "nextTutorialStepButtonPressed");	// the steps after it drop its release
		g.tutorialNextButton.gameObject.AddComponent<UIAnchor>();
		g.tutorialBackdrop = Sprite("tutorialBackdrop", p).transform;
		g.tutorialBackdrop2 = Sprite("tutorialBackdrop2", p).transform;

		// the level's controls: Start hides them, the difficulty choice shows them
		Transform n = Panel("newUi", ui);
		g.newUi = n;
		// A plain object, not a panel: Level fills it with the twelve unit buttons.
		g.unitButtonsPanel = Obj("unitButtonsPanel", n);
		// The inner Send returns the UIButton, and its transform becomes the icon sprite's parent.
		g.unitPanelButtonIcon = Sprite("icon", Send(Send(Button("buttonUnits", n), go, "showHideUnitButtons"), go, "buttonPressed").transform);
		// Send keeps the ButtonOrder type, so order can be set on the result; ButtonOrder's click
		// passes it to sendOrder, and the added message also calls buttonPressed.
		Send(Button<ButtonOrder>("buttonRetreat", n), go, "buttonPressed").order = Order.retreat;
		Send(Button<ButtonOrder>("buttonHold", n), go, "buttonPressed").order = Order.hold;
		Send(Button<ButtonOrder>("buttonAdvance", n), go, "buttonPressed").order = Order.advance;
		g.buttonCancel = Send(Send(Button("buttonCancel", n), go, "deselectAllUnitsResetShadow"), go, "buttonPressed").transform;
		// Cancel starts hidden.
		g.buttonCancel.gameObject.SetActive(false);
		g.resourceUpgradeIcon = Sprite("icon", Send(Send(Button("buttonUpgrade", n), go, "buttonUpgradeResourceStructure"), go, "buttonPressed").transform);

		p = Panel("panelPause", ui);
		g.panelPause = p.GetComponent<UIPanel>();
		Send(Button<ButtonUnPause>("buttonResume", p), go, "unpause");
		// Both the pause panel and the end panel hold a "buttonRestart", and likewise a
		// "buttonMenu"; a path through the panel tells them apart, and a bare name resolves only
		// when just one of them is active.
		Button<ButtonRestart>("buttonRestart", p);
		Send(Button("buttonMenu", p), go, "loadMainMenu");
		Send(Button("buttonHelp", p), go, "showHelpPanel");

		p = Panel("panelEndLevel", ui);
		g.panelEndLevel = p.GetComponent<UIPanel>();
		g.labelEndLevelMessage = Label("labelEndLevelMessage", p);
		g.labelEndLevelMessage2 = Label("labelEndLevelMessage2", p);
		g.nextLevelButton = Send(Button("buttonNextLevel", p), go, "nextLevelButtonPressed");
		Button<ButtonRestart>("buttonRestart", p);
		Send(Button("buttonMenu", p), go, "loadMainMenu");

		p = Panel("panelHint", ui);
		g.panelHint = p.GetComponent<UIPanel>();
		g.hintLabel = Label("hintLabel", p);
		g.hintButton = Send(Button("hintButton", p), go, "hintButtonPressed");
		g.confirmButton1 = Send(Button("confirmButton1", p), go, "confirmDialogYes");
		g.confirmButton2 = Send(Button("confirmButton2", p), go, "confirmDialogNo");

		g.panelPreview = Panel("panelPreview", ui).GetComponent<UIPanel>();
		p = Panel("panelDifficulty", ui);
		g.panelDifficulty = p.GetComponent<UIPanel>();
		// Buttons 1 to 5 pass their number to setNewDifficulty, which sets AIScaleFactor to 0.98 +
		// (d - 3) * 0.15: 0.68 for 1, 0.98 for 3 and 1.28 for 5.
		for (int i = 1; i <= 5; i++) Button<ButtonSetDifficulty>("buttonDifficulty" + i, p).difficulty = i;

		p = Panel("panelFeedback", ui);
		g.panelFeedback = p.GetComponent<UIPanel>();
		PanelFeedback fb = p.gameObject.AddComponent<PanelFeedback>();
		fb.labelMessage = Label("labelMessage", p);
		fb.buttonYes = Button("buttonYes", p);
		fb.buttonYes.gameObject.AddComponent<ButtonYes>();
		// The no and share buttons message the feedback panel's own object, not "_Game".
		fb.buttonNo = Send(Button("buttonNo", p), p.gameObject, "ButtonNoPressed");
		fb.buttonNever = Button("buttonNever", p);
		fb.buttonNever.gameObject.AddComponent<ButtonNoAsk>();
		fb.shareButton = Send(Button("shareButton", p), p.gameObject, "ButtonSharePressed");

		g.trialPanel = Panel("panelTrial", ui).GetComponent<UIPanel>();
		g.trialButton = Button("buttonTrial", ui);
		// The unlock prompt starts hidden, with its message already in its label.
		g.unlockUnitPrompt = Panel("panelUnlockUnit", ui, false);
		Label("labelMessage", g.unlockUnitPrompt, "You have 2 Unlock-Points!\nTap a locked unit's button to unlock it now");

		// help: Start leaves it hidden, showHelpPanel opens it; a page button shows its page, Done goes back or closes
		g.helpPanel = Panel("helpPanel", ui, false);
		g.helpPanelMain = Panel("helpPanelMain", g.helpPanel);
		g.helpPanelBasics = Panel("helpPanelBasics", g.helpPanel);
		g.helpPanelAdvanced = Panel("helpPanelAdvanced", g.helpPanel);
		g.helpPanelUnits = Panel("helpPanelUnits", g.helpPanel);
		foreach (Transform page in new[] { g.helpPanelBasics, g.helpPanelAdvanced, g.helpPanelUnits }) {
			// Strips the nine-letter prefix, so helpPanelBasics gives Basics, then buttonBasics
			// and showHelpBasics.
			string name = page.name.Substring("helpPanel".Length);
			// One click shows the page, hides the main page and sends showHelp plus the page's
			// name to the game.
			Send(Show(Show(Button("button" + name, g.helpPanelMain), page, true), g.helpPanelMain, false), go, "showHelp" + name);
		}
		// Every page, main included, gets its own "buttonDone", so four objects share that name.
		foreach (Transform page in new[] { g.helpPanelMain, g.helpPanelBasics, g.helpPanelAdvanced, g.helpPanelUnits })
			Send(Button("buttonDone", page), go, "helpPanelDonePressed");
		return g;
	}

	// ---- "MainMenu": camera nodes, world panels, settings, skirmish front-end, prompts
	static void MainMenu() {
		Transform ui;
		// levelType 0: the menu's build of the shared objects.
		GameScript g = Game(0, out ui);
		Transform nodes = Obj("cameraNodes", null).transform;
		g.mainMenuNode = Add<NodeData>("nodeMainMenu", nodes, 0, 10, -30).transform;
		g.worldSelectNode = Add<NodeData>("nodeWorldSelect", nodes, 0, 10, 0).transform;
		// Tagged MainCamera so Camera.main finds it, and named "Main Camera" because ButtonCamNode
		// looks it up by that name to reach its CamLerp.
		GameObject cam = Obj("Main Camera", null, 0, 10, -30);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// The camera starts at the main menu node, whose show is the main menu panel.
		cam.AddComponent<CamLerp>().newNode = g.mainMenuNode;

		Transform m = Panel("panelMainMenu", ui);
		g.mainMenuNode.GetComponent<NodeData>().show = m;
		ButtonCamNode play = Button<ButtonCamNode>("buttonPlay", m);
		play.node = g.worldSelectNode;
		// Clicking Play moves the camera to world select and stores goToMainMenu as the back
		// button's action.
		play.backAction = GameScript.BackButtonAction.goToMainMenu;
		g.skirmishButton = Send(Button("buttonSkirmish", m), g.gameObject, "showSkirmishModeFrontEndUi").transform;
		g.moreGamesButton = Send(Button("buttonMoreGames", m), g.gameObject, "showMoreGames").transform;
		Send(Button("buttonHelp", m), g.gameObject, "showHelpPanel");
		g.inSettingsPanel = true;	// the settings stand on the main menu, where their secret taps count
		Button<ButtonTwitter>("buttonTwitter", m);
		Button<ButtonViewHelp>("buttonViewHelp", m);
		Button<ButtonUnlockAll>("buttonUnlockAll", m);
		Add<UICheckbox>("checkboxMusic", m).gameObject.AddComponent<MusicCheckbox>();
		Add<UICheckbox>("checkboxMute", m).gameObject.AddComponent<MuteCheckbox>();
		UIPopupList q = Add<UIPopupList>("popupQuality", m);
		q.items = new List<string> { "Auto", "Highest", "High", "Medium" };
		q.gameObject.AddComponent<QualityPopup>();
		g.qualitySettingPopup = q;
		UIPopupList d = Add<UIPopupList>("popupDifficulty", m);
		d.items = new List<string> { "Balanced", "Easiest (Adaptive)", "Easy (Adaptive)", "Normal (Adaptive)", "Hard (Adaptive)", "Harder (Adaptive)" };
		d.gameObject.AddComponent<DifficultyPopup>();

		// world select: a button per world (camera to its node), locks over worlds 2-4
		Transform ws = Panel("panelWorldSelect", ui, false);
		g.worldSelectNode.GetComponent<NodeData>().show = ws;
		// World w's node sits at x = w * 20 - 50: -30, -10, 10 and 30.
		for (int w = 1; w <= 4; w++) {
			Transform node = Add<NodeData>("nodeWorld" + w, nodes, w * 20 - 50, 10, 20).transform;
			Transform panel = Panel("panelWorld" + w, ui, false);
			// worlds[w - 1] gives the world's level prefix, which ButtonLevel reads from the
			// panel.
			panel.gameObject.AddComponent<WorldPanel>().levelPrefix = worlds[w - 1];
			node.GetComponent<NodeData>().show = panel;
			// Three levels for worlds 1 and 2 and forty for 3 and 4, the same counts as
			// GameScript's worldLevelCounts.
			for (int i = 1; i <= (w < 3 ? 3 : 40); i++) {
				// Named by its number and placed straight under the world panel, because
				// ButtonLevel parses its own name as the level number and reads WorldPanel from
				// its parent.
				ButtonLevel l = Button<ButtonLevel>(i.ToString(), panel);
				// Eight a row, 60 apart, rows 80 down: level 10 has i - 1 = 9, so x = 9 % 8 * 60 =
				// 60 and y = -(9 / 8) * 80 = -80.
				l.transform.localPosition = new Vector3((i - 1) % 8 * 60, -(i - 1) / 8 * 80, 0);
				Label("Label", l.transform);
			}
			ButtonCamNode b = Button<ButtonCamNode>("buttonWorld" + w, ws);
			b.node = node;
			b.backAction = GameScript.BackButtonAction.goToWorldSelect;
			// World 1 gets no lock and stays out of GameScript's world fields.
			if (w == 1) continue;
			Transform lockT = Sprite("lockWorld" + w, ui).transform;	// beside the panel, which a camera node shows whole
			UIButton wb = b.GetComponent<UIButton>();
			if (w == 2) { g.lockWorld2 = lockT; g.panelWorld2 = panel; g.world2Button = wb; }
			if (w == 3) { g.lockWorld3 = lockT; g.panelWorld3 = panel; g.world3Button = wb; }
			if (w == 4) { g.lockWorld4 = lockT; g.panelWorld4 = panel; g.world4Button = wb; }
		}
		g.uiLevelBeatenPrefab = Engine.Prefab("levelBeaten");
		// The level-beaten prefab carries a UISprite for the copies WorldPanel shows.
		g.uiLevelBeatenPrefab.AddComponent<UISprite>();

		Transform sk = Panel("panelSkirmish", ui, false);
		g.skirmishModeFrontEndUi = sk;
		foreach (string s in new[] { "small", "wide", "narrow", "medium", "large", "random" })
			Button<ButtonSkirmishSize>(s, sk).size = s;
		Send(Button("buttonClose", sk), g.gameObject, "hideSkirmishModeFrontEndUi");
		g.moreGamesUi = Panel("panelMoreGames", ui, false);
		// The close button hides its own panel through UIButtonActivate with state false.
		Show(Button("buttonClose", g.moreGamesUi), g.moreGamesUi, false);

		// the old difficulty prompt and the startup message: roots of their own, hidden
		UIRoot ask = g.askToSetDifficultyUi = Add<UIRoot>("askToSetDifficultyUi", null);
		Button<ButtonSetAdaptive>("buttonAdaptive", ask.transform).uiRoot = ask;
		Button<ButtonSetBalanced>("buttonBalanced", ask.transform).uiRoot = ask;
		Button<ButtonSetNoChange>("buttonNoChange", ask.transform).uiRoot = ask;
		ask.gameObject.SetActive(false);
		UIRoot msg = g.startupMessageUi = Add<UIRoot>("startupMessageUi", null);
		Label("labelMessage", msg.transform, "What's new");
		// The OK button reuses ButtonSetNoChange and points it at its own root.
		Button<ButtonSetNoChange>("buttonOk", msg.transform).uiRoot = msg;
		msg.gameObject.SetActive(false);
	}

	// ---- "warShowdown": every level; Start loads the layout from a file or generates it
	static void Level() {
		Transform ui;
		// levelType 1: the level's build of the shared objects.
		GameScript g = Game(1, out ui);
		GameObject cam = Obj("Main Camera", null, 0, 30, -12);	// above the player's side, looking ahead and down
		cam.transform.rotation = Quaternion.Euler(50, 0, 0);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject ground = Obj("Ground", null, 0, -0.5f, 100);	// top at y 0
		ground.layer = LayerMask.NameToLayer("renderFirst");
		// A 240 by 400 box centred at z 100 spans x -120 to 120 and z -100 to 300.
		ground.AddComponent<BoxCollider>().size = new Vector3(240, 1, 400);

		// unit prefabs (GameScriptWarSD) and structure prefabs (LevelLoader, the home bases, the random template)
		sd.unitGuy = Unit("Infantry", 100, 10, 10, 1, 3);
		sd.unitGirl = Unit("Sniper", 60, 20, 25, 0.5f, 3);
		sd.unitGrenadier = Unit("Grenadier", 120, 12, 20, 0.7f, 2.5f);
		sd.unitChopper = Unit("Chopper", 150, 14, 12, 1.5f, 6);
		sd.unitTank = Unit("Tank", 500, 16, 40, 0.5f, 2);
		sd.unitMortarTank = Unit("MortarTank", 300, 30, 50, 0.3f, 1.5f);
		// Arguments: name, health, fire range, energy rate, capture reward, home base; the range
		// also picks damage and fire rate in Structure.
		Transform factory = Structure("Factory", 300, 0, 5, 100, false);
		Transform bunker = Structure("Bunker", 400, 15, 0, 0, false);
		Transform mortar = Structure("Mortar", 300, 40, 0, 0, false);
		Transform home = Structure("Base", 600, 15, 5, 200, true);
		Obj("Levels", null);
		// The level loader gets the four structure prefabs in this order.
		Add<LevelLoader>("_LevelLoader", null).prefabs = new[] { factory, bunker, mortar, home };

		// home bases: the player's at z 2, the enemy's under team2Bases (Start moves it to zMax), wide ones at x +-40
		g.team1WideBases = Obj("team1WideBases", null).transform;
		g.team2Bases = Obj("team2Bases", null, 0, 0, 70).transform;
		g.team2WideBases = Obj("team2WideBases", g.team2Bases).transform;
		foreach (int x in new[] { -8, 8 }) {
			// For x = -8 and 8: the player's base at z 2, team 1; the enemy's at local z -2 under
			// team2Bases, world z 68 until Start moves the parent; wide copies at x -40 and 40.
			Place(home, null, x, 2, 1);
			Place(home, g.team2Bases, x, -2, 2);
			Place(home, g.team1WideBases, x * 5, 2, 1);
			Place(home, g.team2WideBases, x * 5, -2, 2);
		}

		// the random-level template, inactive until a generated level needs it
		g.randLevelParent = Obj("randLevelParent", null).transform;
		ObjectList list = Add<ObjectList>("_rand", g.randLevelParent);
		list.shipyards = new[] { Place(home, list.transform, 0, 90, 0), Place(home, list.transform, 0, 160, 0) };
		// Both template shipyards are home copies with spawnPoint cleared.
		foreach (Transform y in list.shipyards) y.GetComponent<ShipController>().spawnPoint = false;	// not home bases: taking one ends nothing
		Transform[] kinds = { factory, factory, bunker, mortar };
		list.objs = new Transform[12];
		// Kinds repeat factory, factory, bunker, mortar by i % 4, at x = i * 4 - 22 from -22 to
		// 22, all at z -100.
		for (int i = 0; i < 12; i++) list.objs[i] = Place(kinds[i % 4], list.transform, i * 4 - 22, -100, 0);
		// Hiding the parent hides the whole template, shipyards and structures.
		g.randLevelParent.gameObject.SetActive(false);

		// theme parents (grass, desert, snow, rock), each with a themed ground
		Material[] mats = { new Material("grass"), new Material("desert"), new Material("snow"), new Material("rock") };
		g.themeParents = new Transform[4];
		for (int i = 0; i < 4; i++) {
			// Each parent is named "theme" plus its material's name.
			g.themeParents[i] = Obj("theme" + mats[i].name, null).transform;
			GameObject t = Obj("ground", g.themeParents[i], 0, 0, 100);
			t.AddComponent<Renderer>();
			// Every themed ground gets all four materials to choose from.
			t.AddComponent<SetLevelThemeMaterial>().themeMaterials = mats;
		}

		// tutorial markers: found while active, each shows its arrow child when the tutorial gets there
		float[] tutZ = { 20, 10, 2, 70, 35 };
		// Tut1 to Tut5 are active roots at the z values above; each holds a hidden "arrow" child.
		for (int i = 0; i < 5; i++) Obj("arrow", Obj("Tut" + (i + 1), null, 0, 0, tutZ[i]).transform).SetActive(false);

		// the twelve unit buttons: the six kinds, then their heroes
		g.unitButtons = new UIButton[12];
		for (int i = 0; i < 12; i++) {
			// Names run infantry to mortarTank for i 0 to 5, then the same with "Hero" for 6 to
			// 11; each click also sends buttonPressed to the game.
			UIButton b = Send(Button(unitTypes[i % 6] + (i < 6 ? "" : "Hero"), g.unitButtonsPanel.transform), g.gameObject, "buttonPressed");
			ButtonSelectUnit s = b.gameObject.AddComponent<ButtonSelectUnit>();
			s.unitType = unitTypes[i % 6];
			// Plain buttons are level 1 and heroes level 2.
			s.level = i < 6 ? 1 : 2;
			s.icon = Sprite("icon", b.transform);
			s.costLabel = Label("costLabel", b.transform);
			// The hero icon shows only on the six hero buttons, the lock icon starts hidden, and
			// only the first button's glow starts shown.
			s.heroIcon = Sprite("heroIcon", b.transform, i >= 6);
			s.lockedIcon = Sprite("lockedIcon", b.transform, false);
			s.glow = Sprite("glow", b.transform, i == 0).transform;
			g.unitButtons[i] = b;
		}
	}

	// a unit or structure prefab: GameShip + ShipController + BoxCollider + a "shadow" child with a Renderer
	static ShipController Piece(string name, float health, float range) {
		// Units and structures share this body; Unit and Structure each add their own stats and
		// collider size.
		GameObject go = Engine.Prefab(name);
		go.AddComponent<GameShip>();
		ShipController c = go.AddComponent<ShipController>();
		go.AddComponent<BoxCollider>();
		GameObject shadow = Obj("shadow", go.transform);
		// The shadow's material comes from sd, set in Game.
		shadow.AddComponent<Renderer>().material = sd.unitShadow;
		c.shadow = shadow.transform;
		c.baseHealth = health;
		c.maxFireRange = range;
		return c;
	}

	// units stand at y -4 (GameScript spawns them there); the body and its collider are 4 above
	static Transform Unit(string name, float health, float range, float damage, float fireRate, float speed) {
		ShipController c = Piece(name, health, range);
		c.damage = damage;
		c.fireRate = fireRate;
		c.GetComponent<GameShip>().maxMovementSpeed = speed;
		BoxCollider b = c.GetComponent<BoxCollider>();
		b.center = new Vector3(0, 4, 0);
		b.size = new Vector3(2, 3, 2);
		// The prefab is moved rather than the collider, so a placed unit stands at y -4 while its
		// body is at y 0 to 3.
		c.transform.position = new Vector3(0, -4, 0);
		return c.transform;
	}

	static Transform Structure(string name, float health, float range, float energy, float reward, bool home) {
		ShipController c = Piece(name, health, range);
		c.unitType = "building";
		c.canMove = false;
		c.useNewFireMode = false;
		c.baseEnergyGenRate = energy;
		c.rewardForCapture = reward;
		c.spawnPoint = home;
		// Range above 30 makes a heavy slow gun: Mortar, with range 40, gets damage 40 and fire
		// rate 0.25; Bunker and Base, with 15, get 15 and 1.
		c.damage = range > 30 ? 40 : 15;
		c.fireRate = range > 30 ? 0.25f : 1;
		BoxCollider b = c.GetComponent<BoxCollider>();
		b.center = new Vector3(0, 2, 0);
		// Structures stand on their placing point: the 6 by 4 by 6 box is centred 2 up, so it
		// spans y 0 to 4.
		b.size = new Vector3(6, 4, 6);
		return c.transform;
	}

	// a prefab instance placed in the scene, as Unity's scene holds them
	static Transform Place(Transform prefab, Transform parent, float x, float z, int team) {
		// Unity gives an Instantiate copy the name with "(Clone)" added, so the prefab's name is
		// put back for finding by name.
		Transform t = (Transform)Object.Instantiate(prefab);
		t.name = prefab.name;
		if (parent) t.parent = parent;
		// y is always 0 here, and x, z are local to the parent when there is one.
		t.localPosition = new Vector3(x, 0, z);
		// The team goes on the copy's GameShip: 1 for the player's bases, 2 for the enemy's, 0 for
		// template pieces.
		t.GetComponent<GameShip>().team = team;
		return t;
	}
}
