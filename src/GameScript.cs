/*
 * Sets up each scene when it starts, whether main menu or level: it picks per-game and per-store
 * analytics and review settings, builds or loads the level layout, and resets the match state for
 * both teams. It also seeds missing PlayerPrefs and unlocks worlds from saved progress, then hides
 * the panels and picks the music. Many later steps read values from earlier ones: conf,
 * levelPrefix and levelNum, and the arena extents. makeRandLevel lays out random levels from one
 * seed, so a given seed always gives the same layout.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using Prime31;

public partial class GameScript : MonoBehaviour {
	void Start () 
	{
		// Stores this instance in the static s_Game reference before any other setup runs.
		s_Game = this;
		
		// This is the default level config; a LevelConf found under "Levels" further down replaces
		// it.
		conf = GameObject.Find("_Conf").GetComponent<LevelConf>();
		// Unique ids start again at 1 on every scene load.
		nextUniqueId = 1;
		
		debugBreakOnId = 0;
		zoom = 0.0f;
	
		//choose flurry API key
		if (whichGame == WhichGame.PvA)
		{
			// Each game and store pair gets its own analytics key and review link. Only the kiwi
			// branches assign unityAdsId, which the ads setup below uses.
			if (buildForStore == BuildForStore.kiwi)
			{
				flurryId = "YOUR_FLURRY_API_KEY_PVA_KIWI"; //Pirates Show Down Kiwi API key
				reviewUrl = "https://play.google.com/store/apps/details?id=com.partnerstudio.pirates&reviewId=0";
				unityAdsId = "YOUR_UNITY_ADS_GAME_ID_PVA";
			}
			else if (buildForStore == BuildForStore.google)
			{
				flurryId = "YOUR_FLURRY_API_KEY_PVA_ANDROID"; //Pirates Show Down Android API key
				reviewUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.piratesshowdown&reviewId=0";
			}
			else if (buildForStore == BuildForStore.amazon)
			{
				flurryId = "YOUR_FLURRY_API_KEY_PVA_ANDROID"; //Pirates Show Down Android API key
				reviewUrl = "amzn://apps/android?p=com.examplestudio.piratesshowdown";
			}
			else if (buildForStore == BuildForStore.samsung)
			{
				flurryId = "YOUR_FLURRY_API_KEY_PVA_ANDROID"; //Pirates Show Down Android API key
				reviewUrl = "http://www.samsungapps.com/appquery/appDetail.as?appId=com.examplestudio.piratesshowdown";
			}
		}
		else if (whichGame == WhichGame.WarShowdown)
		{
			if (buildForStore == BuildForStore.kiwi)
			{
				flurryId = "YOUR_FLURRY_API_KEY_WSD_KIWI"; // WAR Show Down Kiwi API key
				reviewUrl = "https://play.google.com/store/apps/details?id=com.partnerstudio.warshowdown&reviewId=0";
				unityAdsId = "YOUR_UNITY_ADS_GAME_ID_WSD";
			}
			else if (buildForStore == BuildForStore.google)
			{
				flurryId = "YOUR_FLURRY_API_KEY_WSD_ANDROID"; // WAR Show Down Android API key
				reviewUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.warshowdown&reviewId=0";
			}
			else if (buildForStore == BuildForStore.amazon)
			{
				flurryId = "YOUR_FLURRY_API_KEY_WSD_AMAZON"; // WAR Show Down amazon API key (needed for ads)
				reviewUrl = "amzn://apps/android?p=com.examplestudio.warshowdown";
			}
		}
		
		// Ads are set up at most once per run, because of the isInitialized check, and only on
		// platforms where ads are supported.
		if (showUnityAds && !Advertisement.isInitialized )
		{ 
			if (Advertisement.isSupported)
			{
				Advertisement.Initialize(unityAdsId, adTestMode);
			}
			else
			{
				Debug.Log(("Platform not supported"));
			}
		}
		
		//set description strings
		if (whichGame == WhichGame.PvA)
		{
			currentGameTitleBase = "Pirates! Showdown";
			currentGameSimpleTitleBase = "Pirates_Showdown";
			currentGameShortDescription = "Fast-paced RTS on the high seas!  75 Campaign missions plus randomly generated maps in skirmish mode.  Capture towns, guard towers, mystical obelisks and more!";
			currentGameUrl = "http://examplestudio.example/PiratesShowdown.php";
		}
		else if (whichGame == WhichGame.WarShowdown)
		{
			currentGameTitleBase = "WAR! Showdown";
			currentGameSimpleTitleBase = "WAR_Showdown";
			currentGameShortDescription = "WAR! Showdown ia a fast-paced RTS!  93 Campaign missions plus randomly generated maps in skirmish mode.  Capture factories, bunkers, mortars, and more!";
			currentGameUrl = "http://examplestudio.example/WarShowdown.php";
		}
		
		if (SystemInfo.deviceType == DeviceType.Handheld)
			useMouseInput = false;
		else
			useMouseInput = false;

		//used for testing levels
		GameObject levelContainer = GameObject.Find("Levels");
		if (levelContainer)
		{
			// Any LevelConf under "Levels" takes the place of the "_Conf" one, so the arena
			// extents and level type read below come from the test level.
			LevelConf c = levelContainer.transform.GetComponentInChildren<LevelConf>();
			if (c)
			{
				conf = c;
			}
		}
		
		string levelName = Application.loadedLevelName;
		
		if (whichGame == WhichGame.WarShowdown)
		{
			// The level to open is saved in PlayerPrefs by whatever loaded this scene.
			levelPrefix = PlayerPrefs.GetString("levelPrefix");
			levelNum = PlayerPrefs.GetInt("levelNum");
			
			initUnitButtons();
			
			// The branches run in order. An active "Levels" object with children means the layout
			// is already in the scene. A main menu scene uses its own name as the prefix. A
			// "wsdrand" prefix is generated at random, and anything else is read from a file named
			// prefix plus number, so "wsdA" with 3 reads "wsdA3".
			if (GameObject.Find("Levels") && GameObject.Find("Levels").activeSelf && GameObject.Find("Levels").transform.childCount > 0)
			{ //levels already loaded
			}
			else if (levelName.IndexOf("MainMenu") > -1)
			{ //if MainMenu, it loads it's level file
				levelPrefix = levelName;
				levelNum = 0;
			}
			else if (levelPrefix.IndexOf("wsdrand") > -1)
			{ //random island levels are generated onto a template
				makeRandLevelWarSD();
			}
			else if (levelPrefix.IndexOf("MainMenu") < 0 && !loadLevel && !saveLevels)
			{ //all other levels load from file
				LevelLoader.s_levelLoader.readLevelFile(levelPrefix + levelNum);
			}
			
			// The "wsdrandA" and "wsdrandB" checks must come before the plain "wsdrand" check, or
			// the plain one would match first and give them the grass theme.
			if (levelPrefix.IndexOf("wsdA") > -1) {
				setLevelTheme(LevelTheme.grass);
			} else if (levelPrefix.IndexOf("wsdB") > -1) {
				setLevelTheme(LevelTheme.desert);
			} else if (levelPrefix.IndexOf("wsdrandA") > -1) {
				setLevelTheme(LevelTheme.snow);
			} else if (levelPrefix.IndexOf("wsdrandB") > -1) {
				setLevelTheme(LevelTheme.rock);
			} else if (levelPrefix.IndexOf("wsdrand") > -1) {
				setLevelTheme(LevelTheme.grass);
			} 
		}
		else if (levelName.IndexOf("rand") > -1)
		{
			makeRandLevel();
		}
		
		// saveLevels and loadLevel are cleared right after use, so each runs once per scene start.
		if (saveLevels)
		{ //dump level data to console for copying to levels script
			saveLevels = false;
			LevelLoader.s_levelLoader.saveLevelFile();
		}
		
		if (loadLevel)
		{ //used to load levels saved from the save level feature above - see Preview levels
			loadLevel = false;
			LevelLoader.s_levelLoader.readLevelFile(loadLevelName);
		}
		
		Time.timeScale = 1.0f;
		Application.targetFrameRate = 30;
		
		showedMessage = false;
		timeOfLastUiClick = 0.0f;
		
		Input.simulateMouseWithTouches = false; //make sure multitouch doesn't happen on a PC
		
		if (PlayerPrefs.GetInt("debugMode", 0) == 1)
			DEBUG_BUILD = true;
		
		mainCam = GameObject.Find("MainCamera");
		if (mainCam == null) {
			mainCam = GameObject.Find("Main Camera");
		}
		timeSinceSpawn1 = 1; //have teams spawn units as soon as possible
		timeSinceSpawn2 = 1000; //team 2 typically spawns a little more slowly than team 1
		
		// Index 0 holds team 1 and index 1 holds team 2. Each team starts with 100 energy and a
		// rate of 10, and each game mode below sets its own limits.
		energy = new float[2];
		energyRate = new float[2];
		energy[0] = 100;
		energy[1] = 100;
		energyRate[0] = 10;
		energyRate[1] = 10;
		
		if (whichGame == WhichGame.PvA)
		{
			energy[0] = 100;
			energy[1] = 100;
			maxShipsPerTeam = 30;
			// PvA lets the arena reach below zero on z. WarShowdown sets zMin to 0 after the conf
			// extents are read.
			zMin = -20; 
			placeTownsPvA();
		}

		// The x range is symmetric. A conf xRange of 20 gives an arena from -20 to 20.
		zMax = conf.zMax;	//ocean arena z-extents come from conf
		xMax = conf.xRange; //and x-extents
		xMin = -conf.xRange;
		
		if (whichGame == WhichGame.WarShowdown)
		{
			zMin = 0;
			energy[0] = 100;
			energy[1] = 100;
			maxShipsPerTeam = 20;

			setActiveUnitType("infantry");
			setActiveUnitLevel(1);
			
			if (team2Bases) {
				// Team 2's bases sit at the far z edge. The wide base sets are shown only when
				// xMax is 30 or more.
				team2Bases.position = new Vector3(0, 0, zMax);
				if (xMax < 30) {
					team1WideBases.gameObject.SetActive(false); //MainBases
					team2WideBases.gameObject.SetActive(false); //MainBases
				} else {
					team1WideBases.gameObject.SetActive(true); //MainBases
					team2WideBases.gameObject.SetActive(true); //MainBases
				}
			}

			// The guides sit 2.3 units outside each side edge of the arena.
			firstWorldGuide1.position = new Vector3( xMin - 2.3f, firstWorldGuide1.position.y, firstWorldGuide1.position.z);
			firstWorldGuide2.position = new Vector3( xMax + 2.3f, firstWorldGuide2.position.y, firstWorldGuide2.position.z);
		
			//unlock soldiers for use in later levels!
			PlayerPrefs.SetInt("unitUnlocked0", 1);
		}
		
		levelTime = 0;
		lastAITime = 0;
		aiStratId = 0;
		AIBlockedLastTime = 1000.0f;
		AIBlockedBy = null;
		AIScaleFactor = 1.0f;
		
		teamWon = 0;
		hasCheckedHint = false;
		numHintsShownInLevel = 0;
		numAiShipsLaunched = 0;
		
		tutorialStep = 0;
		
		notificationLabel.gameObject.active = false;
		
		RenderSettings.ambientLight = ambientLight;
		
		if (trialButton) {
			trialButton.gameObject.SetActive (false);
		}
		
		//Flurry Analytics
		Prime31.FlurryAnalytics.startSession( flurryId, false );
		Prime31.FlurryAds.enableAds( adTestMode );
		Prime31.FlurryAds.fetchAdsForSpace( "default", FlurryAdPlacement.INTERSTITIAL_OVERALL );
		Prime31.FlurryAds.fetchAdsForSpace( "startup", FlurryAdPlacement.INTERSTITIAL_OVERALL );
		
		tutorialNextButton.gameObject.SetActiveRecursively (false);
		tutorialBackdrop.gameObject.SetActiveRecursively (false);
		
		if (tutorialBackdrop2) {
			tutorialBackdrop2.gameObject.SetActiveRecursively (false);
		}
		
		if (conf.levelType == LevelConf.LevelType.MAINMENU)
		{ //main menu specific code
			
			// This counter goes up by one on every main menu load. The more-games panel opens when
			// it reaches 9, 19, 29 and so on.
			PlayerPrefs.SetInt("timesMainMenuLoaded", PlayerPrefs.GetInt ("timesMainMenuLoaded", 0) + 1);
			if (panelInGame) {
				panelInGame.gameObject.SetActive (false);
			}
			
			if (moreGamesUi != null && PlayerPrefs.GetInt ("timesMainMenuLoaded", 0) % 10 == 9) {
				showMoreGames ();
			}
			
			backButtonAction = BackButtonAction.quit;
			
			levelPrefix = "MainMenu";
			// levelPrefix is written as "MainMenu" here so the music choice further down picks
			// bgMusic1.
			PlayerPrefs.SetString("levelPrefix", "MainMenu");
			
			//known pref defaults
			if (!PlayerPrefs.HasKey("worldsUnlocked")) {
				PlayerPrefs.SetInt("worldsUnlocked", 1);
			}
			PlayerPrefs.SetInt("levelsUnlockedW2", 1);
			
			// When "levelsUnlockedfirst" is missing, this is a first run, and all the world unlock
			// and play counters start over.
			if (!PlayerPrefs.HasKey("levelsUnlockedfirst"))
			{ //reset player data
				PlayerPrefs.SetInt("levelsUnlockedfirst", 1);
				PlayerPrefs.SetInt("levelsUnlockedstyx", 0);
				PlayerPrefs.SetInt("levelsUnlockedsea", 0);
				PlayerPrefs.SetInt("levelsUnlockedrand", 0);
				
				PlayerPrefs.SetInt("levelsUnlockedW3", 0);
				PlayerPrefs.SetInt("levelsUnlockedW4", 0);
				PlayerPrefs.SetInt("levelsUnlockedW5", 0);
				
				PlayerPrefs.SetInt("levelsPlayedfirst", 0);
				PlayerPrefs.SetInt("levelsPlayedstyx", 0);
				PlayerPrefs.SetInt("levelsPlayedsea", 0);
				PlayerPrefs.SetInt("levelsPlayedW3", 0);
				PlayerPrefs.SetInt("levelsPlayedW4", 0);
				PlayerPrefs.SetInt("levelsPlayedW5", 0);
				
				//wsd
				PlayerPrefs.SetInt("levelsUnlockedwsdA", 0);
				PlayerPrefs.SetInt("levelsUnlockedwsdB", 0);
				PlayerPrefs.SetInt("levelsUnlockedwsdC", 0);
				PlayerPrefs.SetInt("levelsUnlockedwsdD", 0);

				PlayerPrefs.SetInt("levelsUnlockedwsdrandA", 0);
				PlayerPrefs.SetInt("levelsUnlockedwsdrandB", 0);
				PlayerPrefs.SetInt("levelsUnlockedwsdrandC", 0);
				PlayerPrefs.SetInt("levelsUnlockedwsdrandD", 0);
				
				PlayerPrefs.SetInt("levelsPlayedwsdA", 0);
				PlayerPrefs.SetInt("levelsPlayedwsdB", 0);
				PlayerPrefs.SetInt("levelsPlayedwsdC", 0);
				PlayerPrefs.SetInt("levelsPlayedwsdD", 0);
				
				PlayerPrefs.SetInt("levelsPlayedwsdrandA", 0);
				PlayerPrefs.SetInt("levelsPlayedwsdrandB", 0);
				PlayerPrefs.SetInt("levelsPlayedwsdrandC", 0);
				PlayerPrefs.SetInt("levelsPlayedwsdrandD", 0);
				
				PlayerPrefs.SetInt("unlockPoints", 0);
				
				PlayerPrefs.SetInt("levelSinceFeedbackPrompt", 0);
				
				PlayerPrefs.SetInt("lastVersionRan", 10020);
				
				if (!useNewDifficulty && askToSetDifficultyUi) {
					askToSetDifficultyUi.gameObject.SetActiveRecursively (true);
					showedMessage = true;
				}
			}
			else if (!PlayerPrefs.HasKey ("lastVersionRan")) {
				PlayerPrefs.SetInt ("lastVersionRan", 10020);
				
				if (!useNewDifficulty) {
					startupMessageUi.gameObject.SetActive (true);	
				}
				
				showedMessage = true;
			}
			
			//backwards compatible with 1.6 - unlock things here, just in case
			if (PlayerPrefs.GetInt("levelsUnlockedfirst") > 19 || PlayerPrefs.GetInt("levelsUnlockedstyx") > 6) { //these depend on 7th level won
				if (!PlayerPrefs.HasKey("levelsUnlockedsea") || PlayerPrefs.GetInt("levelsUnlockedsea") < 1)
					PlayerPrefs.SetInt("levelsUnlockedsea", 1);
			}
			
			//newer to version 1.6 - unlock things here, just in case
			string key = string.Format("difBeaten{0:0}{1:0}", "sea", 18);
			int rndSeen = PlayerPrefs.GetInt(key, 0);
			if (rndSeen > 0 && PlayerPrefs.GetInt("levelsUnlockedrand") < 1)
				PlayerPrefs.SetInt("levelsUnlockedrand", 1);
			
			if (!PlayerPrefs.HasKey("levelsUnlockedsea"))
				PlayerPrefs.SetInt("levelsUnlockedsea", 0);
			
			if (!PlayerPrefs.HasKey("levelsUnlockedrand"))
				PlayerPrefs.SetInt("levelsUnlockedrand", 0);
				
			if (!PlayerPrefs.HasKey("music"))
				PlayerPrefs.SetInt("music", 1);
				
			if (!PlayerPrefs.HasKey("muted"))
				PlayerPrefs.SetInt("muted", 0);
			
			if (!PlayerPrefs.HasKey("AIScaleFactor")) {
				PlayerPrefs.SetFloat("AIScaleFactor", 0.98f);
			}
			
			if (!PlayerPrefs.HasKey("BigHudTxt")) {
				// Big HUD text is switched on only when the screen is above 260 dpi and taller
				// than 600 pixels. Every other case stores 0.
				if (Screen.dpi > 260) {
					if (Screen.currentResolution.height > 600) {
						PlayerPrefs.SetInt("BigHudTxt", 1);
					} else {
						PlayerPrefs.SetInt("BigHudTxt", 0);
					}
				} else {
					PlayerPrefs.SetInt("BigHudTxt", 0);
				}
			}
			
			if (!PlayerPrefs.HasKey("difficulty")) {
				PlayerPrefs.SetString("difficulty", "Normal (Adaptive)");
				PlayerPrefs.SetString("prevDifficulty", "Normal (Adaptive)");
			}
			
			if (!PlayerPrefs.HasKey("wonInARow")) {
				PlayerPrefs.SetInt("wonInARow", 0);
				PlayerPrefs.SetInt("lostInARow", 0);
				PlayerPrefs.SetInt("restartedInARow", 0);
				PlayerPrefs.SetInt("totalWon", 0);
				PlayerPrefs.SetInt("totalLost", 0);
			}
			
			// The defaults are saved to disk here, before the world panels read them.
			PlayerPrefs.Save();
			
			// Each world button is turned on only when that world's unlock counter is above 0.
			// Otherwise the button is disabled and its panel hidden.
			if (whichGame == WhichGame.PvA)
			{
				if (PlayerPrefs.GetInt("levelsUnlockedstyx") > 0) {
					lockWorld2.gameObject.SetActiveRecursively(false);
					panelWorld2.gameObject.SetActiveRecursively(true);
				}
				else {
					world2Button.isEnabled = false;
					panelWorld2.gameObject.SetActiveRecursively(false);
				}
				
				if (PlayerPrefs.GetInt("levelsUnlockedsea") > 0) {
					lockWorld3.gameObject.SetActiveRecursively(false);
					panelWorld3.gameObject.SetActiveRecursively(true);
				}
				else {
					world3Button.isEnabled = false;
					panelWorld3.gameObject.SetActiveRecursively(false);
				}
				
				if (PlayerPrefs.GetInt("levelsUnlockedrand", 0) > 0) {
					lockWorld4.gameObject.SetActiveRecursively(false);
					panelWorld4.gameObject.SetActiveRecursively(true);
				}
				else {
					world4Button.isEnabled = false;
					panelWorld4.gameObject.SetActiveRecursively(false);
				}
					
				if (styxWorldGuide1) {
					styxWorldGuide1.gameObject.SetActiveRecursively(false);
					styxWorldGuide2.gameObject.SetActiveRecursively(false);
				}
			}
			
			if (whichGame == WhichGame.WarShowdown)
			{
				if (PlayerPrefs.GetInt("levelsUnlockedwsdB") > 0) {
					lockWorld2.gameObject.SetActiveRecursively(false);
					panelWorld2.gameObject.SetActiveRecursively(true);
				}
				else {
					world2Button.isEnabled = false;
					panelWorld2.gameObject.SetActiveRecursively(false);
				}
				
				if (PlayerPrefs.GetInt("levelsUnlockedwsdrandA") > 0) {
					lockWorld3.gameObject.SetActiveRecursively(false);
					panelWorld3.gameObject.SetActiveRecursively(true);
				}
				else {
					world3Button.isEnabled = false;
					panelWorld3.gameObject.SetActiveRecursively(false);
				}
				
				if (PlayerPrefs.GetInt("levelsUnlockedwsdrandB", 0) > 0) {
					lockWorld4.gameObject.SetActiveRecursively(false);
					panelWorld4.gameObject.SetActiveRecursively(true);
				}
				else {
					world4Button.isEnabled = false;
					panelWorld4.gameObject.SetActiveRecursively(false);
				}
					
				if (styxWorldGuide1) {
					styxWorldGuide1.gameObject.SetActiveRecursively(false);
					styxWorldGuide2.gameObject.SetActiveRecursively(false);
				}
				
				// The skirmish button stays hidden until at least one level in world wsdA has been
				// played.
				if (PlayerPrefs.GetInt("levelsPlayedwsdA", 0) == 0) {
					skirmishButton.gameObject.SetActive(false);
				}
			}
		}
		else 
		{ //in-game level specific stuff
			levelPrefix = PlayerPrefs.GetString("levelPrefix");
			levelNum = PlayerPrefs.GetInt("levelNum");
		
			// Level 3 of "first" gives the name "first03", with the number padded to two digits.
			string worldName = string.Format("{0}{1:00}", levelPrefix, levelNum);
			Debug.Log(worldName);
			
			// The unlock prompt is shown once, and only when exactly 2 unlock points exist and the
			// second unit is still locked. The skirmish ("wsdrand"), which unlocks every unit, is excluded.
			if (unlockUnitPrompt != null && PlayerPrefs.GetInt("shownUnlockPrompt", 0) == 0 && PlayerPrefs.GetInt("unlockPoints", 0) == 2 && unitUnlocked != null && unitUnlocked.Length > 1 && !unitUnlocked[1] && levelPrefix != "wsdrand") {
				PlayerPrefs.SetInt("shownUnlockPrompt", 1);
				unlockUnitPrompt.gameObject.SetActive(true);
			}
			
			// The logged AIScaleFactor is still the 1.0 set above, because the saved factor is
			// only read further below.
			FlurryAnalytics.logEvent ("LevelLoaded");
			FlurryAnalytics.logEvent ("LevelLoaded" + worldName);
			Dictionary<string, string> dict = new Dictionary<string, string >();
			string aivalString = string.Format("{0:00.00}", AIScaleFactor);
			
			dict.Add("AIScaleFactor", aivalString);
			FlurryAnalytics.logEvent ("AIScaleFactor", dict);
			
			int numLevelsPlayedInWorld = PlayerPrefs.GetInt("levelsPlayed" + levelPrefix);
			
			// A level counts as new when this world has no played record yet, or when its highest
			// played level is below this one. If 4 is recorded and levelNum is 5, this is a first
			// play, and 5 is stored.
			if (!PlayerPrefs.HasKey("levelsPlayed" + levelPrefix) || numLevelsPlayedInWorld < levelNum) {
				firstTimePlayingLevel = true;
			} else {
				firstTimePlayingLevel = false;
			}
			
			if (numLevelsPlayedInWorld < levelNum) {
				PlayerPrefs.SetInt("levelsPlayed" + levelPrefix, levelNum);
			}
			
			if (levelName.IndexOf("first") > -1)
			{ //show/hide world guides
				firstWorldGuide1.gameObject.active = true;
				firstWorldGuide2.gameObject.active = true;
				
				styxWorldGuide1.gameObject.SetActiveRecursively(false);
				styxWorldGuide2.gameObject.SetActiveRecursively(false);
			}
			else if (levelName.IndexOf("styx") > -1)
			{ //show/hide world guides
				styxWorldGuide1.gameObject.active = true;
				styxWorldGuide2.gameObject.active = true;
		
				firstWorldGuide1.gameObject.active = false;
				firstWorldGuide2.gameObject.active = false;
				}
			else if (levelName.IndexOf("sea") > -1 || levelName.IndexOf("rand1") > -1)
			{
				firstWorldGuide1.gameObject.active = true;
				firstWorldGuide2.gameObject.active = true;
				firstWorldGuide1.gameObject.transform.position = new Vector3(xMax + 2.2f, firstWorldGuide1.gameObject.transform.position.y, firstWorldGuide1.gameObject.transform.position.z);
				firstWorldGuide2.gameObject.transform.position = new Vector3(xMin - 2.2f, firstWorldGuide2.gameObject.transform.position.y, firstWorldGuide2.gameObject.transform.position.z);
				
				styxWorldGuide1.gameObject.SetActiveRecursively(false);
				styxWorldGuide2.gameObject.SetActiveRecursively(false);
			}
			
			// The tutorial starts only on level 1 of "first" or "wsdA", on a first play or when
			// "forceTutorial" is set. Starting it clears that flag.
			if (firstTimePlayingLevel || PlayerPrefs.GetInt("forceTutorial", 0) == 1)
			{
				if (levelPrefix == "first" || (levelPrefix == "wsdA" && levelNum == 1))
				{ //first level has a tutorial
					if (levelNum == 1) { //only issue tutorial if level 1 first time playing
						PlayerPrefs.SetInt("forceTutorial", 0); //clear out this flag
						nextTutorialStep();
					}
				}
			}
			
			mainCam.transform.position = new Vector3(0, mainCam.transform.position.y, mainCam.transform.position.z);
			
			//hint text scaling
			if (PlayerPrefs.HasKey("BigHudTxt") && PlayerPrefs.GetInt("BigHudTxt") == 1)
			{
				
				UIRoot ui = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
				// A lower maximum height on the UI root makes the HUD draw larger.
				ui.maximumHeight = 480;
			}
			
			if (whichGame == WhichGame.WarShowdown)
			{
				updateHintLabelSize();
			}
		}
		
		//feedback prompt
		if (!PlayerPrefs.HasKey("levelSinceFeedbackPrompt"))
		{
			PlayerPrefs.SetInt("levelSinceFeedbackPrompt", 0);
		}
		
		// With useNewDifficulty set, AIScaleFactor keeps the 1.0 from above. Difficulty 0 also
		// pins it to 1. Any other difficulty loads the saved factor.
		difficulty = DifficultyPopup.getDifficultyNum(PlayerPrefs.GetString("difficulty"));

		if (useNewDifficulty) {//handles taking it at start of new level				
		} else if (difficulty == 0) {//forces normal if PvP
			AIScaleFactor = 1;
		} else {
			AIScaleFactor = PlayerPrefs.GetFloat("AIScaleFactor");
		}
		
		
		panelPause.gameObject.SetActive(false);
		panelEndLevel.gameObject.SetActive(false);
		panelHint.gameObject.SetActive(false);
		panelPreview.gameObject.SetActive(false);
		panelFeedback.gameObject.SetActive(false);
		if (confirmButton1 != null) {
			confirmButton1.gameObject.SetActive(false);	
			confirmButton2.gameObject.SetActive(false);
		}
		
		if (newUi) {
			newUi.gameObject.SetActive(false);
		}
		
		if (whichGame == WhichGame.PvA || whichGame == WhichGame.WarShowdown)
		{
			panelDifficulty.gameObject.SetActive(false);
			trialPanel.gameObject.SetActive(false);
		}
		
		bgMusicSource = gameObject.GetComponent<AudioSource>();
		
		if (PlayerPrefs.GetString("levelPrefix") == "MainMenu") 
		{
			bgMusicSource.clip = bgMusic1;
		} 
		else if (bgMusic != null && bgMusic.Length > 0) 
		{
			// Levels use the tracks in turn. With 3 clips, level 5 plays index (5-1)%3 = 1, and
			// any level below 1 uses index 0.
			int musicLevelNum = PlayerPrefs.GetInt("levelNum");
			
			if (musicLevelNum < 1) {
				bgMusicSource.clip = bgMusic[0];
			} else {
				bgMusicSource.clip = bgMusic[(musicLevelNum - 1 ) % bgMusic.Length];
			}
		}
		
		// These calls come after the clip is chosen, so the mute settings apply to the clip that
		// will play.
		audioMuteChanged(); //sets AudioListener volume flag
		musicMuteChanged(); //sets bgMusicSource volume
		
		Camera.mainCamera.transparencySortMode = TransparencySortMode.Orthographic;
		
		if (whichGame == WhichGame.WarShowdown) {
			QualityScript.s_qualityNum = 3; //WAR SD is much smaller so we crank up the quality on all devices
		}
	}
	
	/// <summary>
	/// Narrows the hint panel to 0.7 of its width on screens under 550 pixels wide. Its height is
	/// left as it is.
	/// </summary>
	void updateHintLabelSize() {
		if (Screen.width < 550) { //resouce iphone, messed up my iphone 4 screen
			Vector3 scale = panelHint.transform.localScale;
			scale.x = 0.7f;
			panelHint.transform.localScale = scale;
		}
	}
	
	/// <summary>
	/// Lays out a random PvA level on a template. It moves the shipyards and objects to random
	/// spots, and can give objects to a team before play starts.
	/// </summary>
	void makeRandLevel() {

		int randSeed;
		// There are three seed sources, tried in order. A one-time "useRandSeed" comes first and
		// is cleared once read. A positive levelNum comes next, so each level number always gives
		// the same map. The time since startup is used last. A seed of 0 becomes 1, and the seed
		// used is saved as "lastRandSeed".
		if (PlayerPrefs.GetInt("useRandSeed", 0) != 0) {
			randSeed = PlayerPrefs.GetInt("useRandSeed", 0); //this is the level message to preview, see preview levels in hint, this is admin code
			PlayerPrefs.SetInt("useRandSeed", 0);
		} else if (PlayerPrefs.GetInt("levelNum", -1) > 0) {
			randSeed = PlayerPrefs.GetInt("levelNum", 1);
		} else {
			randSeed = (int)(Time.realtimeSinceStartup);
		}
		if (randSeed == 0) {
			randSeed = 1;
		}
		PlayerPrefs.SetInt("lastRandSeed", randSeed);
		Random.seed = randSeed;
		
		ObjectList rand = GameObject.Find("_rand").GetComponent<ObjectList>();
		
		// This draw comes before the null check, so it always takes the first number from the
		// seed. About a third of levels keep all their objects.
		bool fewerObjsInLevel = (Random.Range(0.0f, 1.0f) < 0.33f);
		
		if (!rand) {
			return;
		}
		
		foreach (Transform shipyard in rand.shipyards) {
			if (!shipyard) { continue; }
			// The range keeps 8 units from each side. With xRange 20 this is Random.Range(0, 24) -
			// 12, which lands between -12 and 12. Each shipyard also moves up to 15 units along z.
			float shipX = Random.Range(0.0f, conf.xRange * 2 - 16) - conf.xRange + 8; //arena goes from -conf.xRange to conf.xRange
			float shipZ = Random.Range(shipyard.position.z - 15, shipyard.position.z + 15);
			shipyard.position = new Vector3(shipX, shipyard.position.y, shipZ);
		}
		
		
		foreach (Transform obj in rand.objs) {
			if (!obj) { continue; }
			
			//there are only two obelisks so there will be a shortage if you don't turn some of them off
			//some random levels have no mystery boxes
			if (!fewerObjsInLevel && Random.Range(0.0f, 1.0f) < 0.33f)
			{
				obj.position = new Vector3(1000, obj.position.y, 0);
				obj.gameObject.BroadcastMessage("setLevel", 1, SendMessageOptions.DontRequireReceiver); //default var for obelisk windup
				obj.gameObject.BroadcastMessage("destroyMe", SendMessageOptions.DontRequireReceiver);
			} 
			else 
			{
				float x = 0;
				float z = 0;
				
				//randomize the x and z for each obj		
				int randAttempt = 0;
				do {
					x = Random.Range(0.0f, conf.xRange * 2 - 16) - conf.xRange + 8;
					// A spot is tried again if it is within 19 units of a ship controller. It is
					// also tried again if its z is more than 1 and less than 16 from either
					// shipyard's z, which keeps a clear band in front of each yard.
					z = Random.Range(12, conf.zMax - 16);
				} while ((	distToClosestShipController(new Vector3(x, 0, z)) < 19 || //don't stomp a shipyard
							(Mathf.Abs(z - rand.shipyards[0].position.z) < 16 && Mathf.Abs(z - rand.shipyards[0].position.z) > 1) || //give AI room to attack near shipyard
							(Mathf.Abs(z - rand.shipyards[1].position.z) < 16 && Mathf.Abs(z - rand.shipyards[1].position.z) > 1)   //give player room to attack near shipyard
						 ) && ++randAttempt < 20
				);
					
				// The counter reaches 20 only when all 20 spots were rejected; the object is then
				// treated as unplaceable and removed the same way as a dropped object.
				if (randAttempt == 20)
				{ //out of radnom location attempts, kill the element
					obj.position = new Vector3(1000, obj.position.y, 0);
					obj.gameObject.BroadcastMessage("setLevel", 1, SendMessageOptions.DontRequireReceiver); //default var for obelisk windup
					obj.gameObject.BroadcastMessage("destroyMe", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					obj.position = new Vector3(x, obj.position.y, z);
					
					// Objects start owned by team 1 or team 2, at even odds, when "preCaptured" is
					// set or the level number is even. Level 4 qualifies because 4 % 2 == 0.
					if (PlayerPrefs.GetInt("preCaptured", 0) == 1 || (PlayerPrefs.GetInt("levelNum", -1) > 0 && PlayerPrefs.GetInt("levelNum", -1) % 2 == 0))
					{
						int teamNum = 0;
						if (Random.Range(0.0f, 1.0f) < 0.5f) {
							teamNum = 1;
						} else {
							teamNum = 2;
						}
						
						obj.gameObject.BroadcastMessage("setTeam", teamNum, SendMessageOptions.DontRequireReceiver);
					}
					
					obj.gameObject.BroadcastMessage("setLevel", 1, SendMessageOptions.DontRequireReceiver); //default var for obelisk windup
				}
			}
		}
	}
}
