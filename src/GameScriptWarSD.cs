/*
 * Keeps the War Showdown game's shared state and turns player input into commands. It handles
 * tapping, box-selecting, targeting and ordering of team-1 units, unlocking units with points
 * stored in PlayerPrefs, the help and hint panels, and resource-structure upgrades. Selection is
 * held in selectedUnits, and most methods first call validateSelectedUnits to drop destroyed
 * entries. They then act on the selection or, when it is empty, on every team-1 unit in
 * GameUnit.mList that can move. Hints and confirm dialogs set Time.timeScale to 0, and
 * confirmDialogYes calls, by name, the method stored by showConfirmDialog. GameScriptWarSD
 * registers a static instance in Awake and supplies the materials used to mark selected, targeted
 * and plain units.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Vectrosity;
using DecalSystem;

public partial class GameScript : MonoBehaviour
{
    public float timeOfLastUiClick = 0;
    
    //unique instance accessible through class name.
    public static GameScript s_Game = null;

    public bool showUnityAds = true;
    public bool showFlurryAds = true;
    public bool adTestMode = false;

    public bool sharingEnabled = false;

    public bool freeVersion = true;


    public static bool DEBUG_BUILD = false;

    public string flurryId;

    public static BackButtonAction backButtonAction;

    [HideInInspector]
    public string currentGameTitleBase = String.Empty;
    [HideInInspector]
    public string currentGameSimpleTitleBase = String.Empty;
    [HideInInspector]
    public string currentGameShortDescription = String.Empty;
    [HideInInspector]
    public string currentGameUrl = String.Empty;
    public string reviewUrl = String.Empty;


    public string unityAdsId = String.Empty;

    
    public static bool releaseBuild = true;

    public static BuildForStore buildForStore = BuildForStore.kiwi;




    public float xMin = -20, xMax = 20, zMin = 1.5f, zMax = 70;
    float maxShipsPerTeam = 14;
    int maxTeams = 2;

    float timeSinceCombatVoice = 1000;

    float timeUntilHideNotifitcationLabel = 1000000000;

    public bool useNewDifficulty = true;

    /// <summary>
    /// Indexed by unit id: 0-5 are base units and 6-11 their heroes, in the order of unitNames.
    /// Each entry from 6 to 11 equals entry i-6 times four (Tank Hero 1600 = 400 * 4), which
    /// matches the price initUnitButtons computes from heroCostFactor.
    /// </summary>
    int[] unitCosts = new int[] { 100, 140, 160, 200, 400, 600, 400, 560, 640, 800, 1600, 2400 };
    string[] unitNames = new string[] { "Infantry", "Sniper", "Grenadier", "Chopper", "Tank", "Artillery", 
        "Infantry Hero", "Sniper Hero", "Grenadier Hero", "Chopper Hero", "Tank Hero", "Artillery Hero" };

    /// <summary>
    /// Cost in Unlock-Points per unit id, checked by unlockUnit and deducted by
    /// unlockUnitConfirmed.
    /// </summary>
    int[] unitUnlockCosts = new int[] { 0, 2, 2, 3, 3,   4, 4, 4, 5, 6,   6, 8 };
    /// <summary>
    /// Starts all true, but initUnitButtons overwrites each entry from PlayerPrefs key
    /// "unitUnlocked"+id, where a missing key means locked, except on "wsdrand" levels.
    /// </summary>
    bool[] unitUnlocked = new bool[] { true, true, true, true, true,   true, true, true, true, true,   true, true };

    float heroCostFactor = 4;  // hero unit cost is base cost * heroCostFactor

    public static bool useMouseInput = true;

    private static float timeSinceAdShown = 1000000;







    /// <summary>
    /// Time.timeScale saved by showHint just before it pauses the game.
    /// </summary>
    float timeScaleBeforeHint = 1;
    /// <summary>
    /// Name of a method on this component that confirmDialogYes runs through Invoke; set by
    /// showConfirmDialog.
    /// </summary>
    string confirmDialogYesFunc = string.Empty;

    public static WhichGame whichGame = WhichGame.WarShowdown;
    
	// actual ui gameobjects
	public UIRoot askToSetDifficultyUi 	= null;
	public UIRoot startupMessageUi 		= null;
	public UIRoot uiRoot2d 				= null;
    
    public Transform mainMenuNode;	
    public Transform worldSelectNode;
      
    public Transform skirmishButton;
    
    public Transform ShipPrefab1;
    public Transform ShipPrefabBig1;
    public Transform EnemyPrefab1;
    public Transform EnemyPrefabBig1;

    private GameObject mainCam = null;
    
    public bool cancelTap = false;
    private float timeSinceSpawn1;
    private float timeSinceSpawn2;
    private int numAiShipsLaunched = 0;

    public string loadLevelName = String.Empty;

    public ShipController gameWinUnit = null;
    
    /// <summary>
    /// energy[0] is the player's resource pool; upgradeBestResource spends it and
    /// updateResourceUpgradeButton compares against it.
    /// </summary>
    public float[] energy;
    private float[] energyRate;
    
    public float godShots = 0.0f;
    
    bool isMuted = false;
    
    public GameObject uiPanel;
    public GameObject healthLabelPrefab;
    
    private float timeSinceTap = 0.0f;
    
    public float levelTime = 0;
    private float lastAITime = 0;
    private int aiStratId = 0;

    
    public Transform LaunchIndicator;
    public Transform LaunchIndicator2;
    public Transform UpgradeFX;
    public Transform SpawnShipFX;
    public Transform destroyedFX;
    public Transform buildingDestroyedFX;
    public Transform splashFX;
    public Transform splashBigFX;
    
    
    public Transform firstWorldGuide1;
    public Transform firstWorldGuide2;
    public Transform styxWorldGuide1;
    public Transform styxWorldGuide2;
    
    public Transform AIBlockedBy = null;
    public float AIBlockedLastTime = 0;
    
    public float AIScaleFactor;
    
    public LevelConf conf;
    float timeSincePause;

    public UIPanel panelPause, panelEndLevel, panelHint, panelPreview, panelDifficulty, panelFeedback, panelInGame;
    public UILabel hintLabel;
    public UIButton hintButton;
    public UIButton confirmButton1;
    public UIButton confirmButton2;
    public UILabel labelEndLevelMessage, labelEndLevelMessage2;
    public UIButton nextLevelButton;
    public UIPopupList qualitySettingPopup;
    
	public bool hasCheckedHint = false;
	
	public int teamWon = 0;
	public AudioClip bgMusic1;
	public AudioClip[] bgMusic;
    private AudioSource bgMusicSource;
    
    public AudioClip audioCannon1, audioCannon2;
    public AudioClip audioShipDestroyed, audioShipDestroyed2, audioShipDestroyed3;
    public AudioClip audioCombat, audioCombat2;
    public AudioClip audioCaptured;
    public AudioClip audioBuildingDestroyed;
    public AudioClip audioSpawnShip, audioSpawnShip2;
    public AudioClip audioBuildingUpgrade;
    public AudioClip audioWin, audioWin2, audioLose, audioStart, audioGameEnded;
    
    float timeSinceCannonSfx = 1000;
    
    public Color ambientLight;
    public UILabel resourceLabel, resourceLabel2;
    public UILabel notificationLabel;
    
    bool firstTimePlayingLevel = false;
    int numHintsShownInLevel = 0;
    float prevPlayerEnergy = 0;
    
    public Transform lockWorld2;
    public Transform panelWorld2;
    public UIButton world2Button;
    
    public Transform lockWorld3;
    public Transform panelWorld3;
    public UIButton world3Button;
    
    public Transform lockWorld4;
    public Transform panelWorld4;
    public UIButton world4Button;

    string levelPrefix;
    int levelNum = 0;

    int tutorialStep = 0;
    public UILabel hintLabelInGame;
    public Transform tutorialBackdrop;
    public Transform tutorialBackdrop2;
    public UIButton tutorialNextButton;
    
    public int camMovedFramesAgo;

    public int difficulty = 0;
    
    bool showedMessage = false;
    
    public GameObject uiLevelBeatenPrefab;
    
    public UIButton pauseButton, fastForwardButton;

    public UIPanel trialPanel;
    public UIButton trialButton;
    public static bool trialMode = false;
    
    public UpgradeButton selectedUpgradeButton = null;
    
    private int activeUnitLevel = 1;
    
    private int prevTouchCount = 0;
    
    
    public Transform groundIndicator = null;
    private float groundIndicatorTimeout = 0;
    
    public Transform buttonCancel = null;

    /// <summary>
    /// Can hold entries that Unity reports as null once their unit is destroyed, so callers run
    /// validateSelectedUnits before iterating.
    /// </summary>
    public List<ShipController> selectedUnits;
    
    public Transform newUi;
    
    
    public Transform team2Bases;
    public Transform team1WideBases;
    public Transform team2WideBases;
    
    
    public Transform randLevelParent;
    public Transform[] themeParents;
    public Transform hudPrefab;
    
    public Transform skirmishModeFrontEndUi = null;

    
    public UIButton[] unitButtons = null;
    public UISprite resourceUpgradeIcon = null;
    
    public GameObject unitButtonsPanel;
    public UISprite unitPanelButtonIcon;
    
[HideInInspector]
public int nextUniqueId = 0;
public int debugBreakOnId = 0;
    
    
    private Transform testVar;
    
    // help menu
    public Transform helpPanel;
    public Transform helpPanelMain;
    public Transform helpPanelBasics;
    public Transform helpPanelAdvanced;
    public Transform helpPanelUnits;
    
    // unlock unit
    public Transform unlockUnitPrompt;
    /// <summary>
    /// Set by unlockUnit and read by unlockUnitConfirmed, so a confirmation always applies to the
    /// most recent unlockUnit call.
    /// </summary>
    private int unitBeingUnlocked;
    
    public LevelTheme levelTheme;
    
    public Transform moreGamesButton;
    public Transform moreGamesUi;
    
    public bool inSettingsPanel = false;

    public bool saveLevels = false;
    public bool loadLevel = false;
    
    private Transform camBaseTrans;
    private Vector3 camBasePos;

    bool delayedInit = false;

	float timeUntilNextTutorialStep;

    float timeSincePeriodicUpdatesTasks;

    bool triggeredAd = false;
    
    float soundsPlayedRolling = 0;
    
    GameShip targetBehindFronLineAI;
    
    ShipController aiTarget;
    
    [HideInInspector]
    public float zoom;
    
    int lastTapSeq = 0;
    int tapSeqLen = 0;
    int lastTapSeq2 = 0;
    int tapSeqLen2 = 0;

    bool finalEnemySent;
    string endMessage = string.Empty;
    string activeUnitType;
    bool licenseChanged;

    public static void OpenURL(string url) {
        Application.OpenURL(url);
    }
    
    /// <summary>
    /// Tapping a unit that is not team 1 makes it the target of the current selection, or of all
    /// movable player units when nothing is selected, then clears the selection. Tapping a
    /// powered-down player unit only retargets when something is selected; otherwise the tap is
    /// ignored. Tapping any other player unit replaces the selection with just that unit.
    /// </summary>
    public void unitTapped(ShipController unit) {
        if(unit.mStats.team != 1) {
            setTargetUnit(unit);
            deselectAllUnitsResetShadow();
        }
        else {
            // don't select unit if it is powered down already
            if(!unit.canMove) {
                if (selectedUnits.Count > 0) {
                    setTargetUnit(unit);
                    deselectAllUnitsResetShadow();
                }
                return;
            }
            deselectAllUnitsResetShadow();
            selectUnit(unit);
        }
    }
    
    /// <summary>
    /// Marks the target with the unitTarget material. Either every selected unit or every movable
    /// team-1 unit is aimed at it. The selection is not cleared here, so unitTapped clears it right
    /// after.
    /// </summary>
    public void setTargetUnit(ShipController target) {
        validateSelectedUnits();
        
        target.setShadowMat(GameScriptWarSD.s_Game.unitTarget, 2);
        
        if(selectedUnits.Count > 0) {
            for(int i = 0; i < selectedUnits.Count; ++i) {
                selectedUnits[i].setTargetUnit(target);
            }
        }
        else {
            // aiming at target from the battlefield
            foreach(GameUnit u in GameUnit.mList) {
                // The cast expects every entry in GameUnit.mList to be a GameShip; any other type
                // throws InvalidCastException.
                GameShip s = (GameShip)u;
                // don't allow aiming of enemy units or non-firing units
                if(s.team != 1) {
                    continue;
                }
                
                // don't allow setting targets of powered down units
                if(!s.mCtrl.canMove) {
                    continue;
                }
                
                s.mCtrl.setTargetUnit(target);
            }
        }
    }
    
    /// <summary>
    /// Retargets a single unit without changing any materials or the selection.
    /// </summary>
    public void setTargetUnit(ShipController unit, ShipController target) {
        unit.setTargetUnit(target);
    }
    
    /// <summary>
    /// Only team-1 units using useNewFireMode can be selected. A selected unit gets the
    /// unitSelected material, and the cancel button appears so the selection can be dropped.
    /// </summary>
    public void selectUnit(ShipController unit) {
        if(unit.mStats.team != 1) {
            return; // only allow team 1 (player) selection
        }
        if(!unit.useNewFireMode) {
            return; // only new fire model units can be controlled
        }
        unit.setShadowMat(GameScriptWarSD.s_Game.unitSelected, 0);
        selectedUnits.Add(unit);
        buttonCancel.gameObject.SetActive(true);
    }
    
    private Vector3 dragStartPos;
    private Vector3 dragEndPos;
    /// <summary>
    /// Screen-space corners of the drag rectangle that selectUnitsBox tests unit positions against.
    /// </summary>
    Vector2 dragStartPos2d;
    Vector2 dragEndPos2d;
	float totalDragDist = 0;
    bool dragStarted = false;
    
    /// <summary>
    /// Runs only when the drag corners differ. A unit is selected when its screen position lies
    /// strictly inside the rectangle. Example: a drag from (100,300) to (40,120) gives x 40..100
    /// and y 120..300, so a unit at (60,200) is added but one at x=100 is not. Units are added to
    /// any existing selection. Exceptions are logged as warnings and not rethrown.
    /// </summary>
    public void selectUnitsBox() {
        try {
        if(dragStartPos2d != dragEndPos2d) {
            float minX = Mathf.Min(dragStartPos2d.x, dragEndPos2d.x);
            float maxX = Mathf.Max(dragStartPos2d.x, dragEndPos2d.x);
            float minY = Mathf.Min(dragStartPos2d.y, dragEndPos2d.y);
            float maxY = Mathf.Max(dragStartPos2d.y, dragEndPos2d.y);
            
            foreach(GameUnit u in GameUnit.mList) {
                GameShip s = (GameShip)u;
                // don't allow selection of enemy units or non-firing units
                if(s.team != 1) {
                    continue;
                }
                
                // don't allow selection of powered down unites
                if(!s.mCtrl.canMove) {
                    continue;
                }
                
                // Assigning the Vector3 from WorldToScreenPoint to a Vector2 drops the depth
                // component, so only screen x and y are compared.
                Vector2 pos = Camera.main.WorldToScreenPoint(u.transform.position);
                if(pos.x > minX && pos.x < maxX && pos.y > minY && pos.y < maxY) {
                    ShipController us = s.GetComponent<ShipController>();
                    if(us) {
                        selectUnit(us);
                    }
                }
            }

			dragStartPos = dragEndPos;
            if (selectLine != null)
                selectLine.active = false;
        }
        } catch ( Exception e) {
            Debug.LogWarning("Exception in selectUnitsBox:" + e.Message);
        }
    }
    
    /// <summary>
    /// Empties the selection without restoring the unitShadow material, unlike
    /// deselectAllUnitsResetShadow.
    /// </summary>
    public void deselectAllUnits() {
        validateSelectedUnits();
        if(selectedUnits.Count > 0) {
            selectedUnits.RemoveRange(0, selectedUnits.Count);
        }
        buttonCancel.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Puts the plain unitShadow material back on each selected unit before emptying the list. The
    /// cancel button is null-checked here.
    /// </summary>
    public void deselectAllUnitsResetShadow() {
        validateSelectedUnits();
        for(int i = 0; i < selectedUnits.Count; ++i) {
            selectedUnits[i].shadow.gameObject.renderer.material = GameScriptWarSD.s_Game.unitShadow;
        }
        if(selectedUnits.Count > 0) {
            selectedUnits.RemoveRange(0, selectedUnits.Count);
        }
        if(buttonCancel != null) {
            buttonCancel.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Removes entries that compare equal to null, stepping i back so the element shifted into slot
    /// i is checked too. Example: [A, null, null, B] loses index 1 twice and ends as [A, B].
    /// </summary>
    public void validateSelectedUnits() {
        for(int i = 0; i < selectedUnits.Count; ++i) {
            if(selectedUnits[i] == null) {
                selectedUnits.RemoveAt(i);
                --i;
            }
        }
    }
    
    /// <summary>
    /// Sends each selected unit to pos and clears the selection without resetting materials. It
    /// then shows the ground marker, lifted 0.2 units above the picked point, with
    /// groundIndicatorTimeout set to 2. The marker appears even when nothing was selected.
    /// </summary>
    public void sendSelectedUnitsTo(Vector3 pos) {
        validateSelectedUnits();
        for(int i = 0; i < selectedUnits.Count; ++i) {
            selectedUnits[i].setTargetPos(pos);
        }
        deselectAllUnits();
        groundIndicator.gameObject.renderer.material = GameScriptWarSD.s_Game.unitTarget;
        pos.y = pos.y + 0.2f;
        groundIndicator.position = pos;
        groundIndicator.gameObject.SetActive(true);
        groundIndicatorTimeout = 2;
    }
    
    /// <summary>
    /// The explanatory hint appears only the first time, because showHint records its key in
    /// PlayerPrefs.
    /// </summary>
    public void sendOrder(Order order) {
        showHint("retreatOrderButtonHintShown", "These three buttons will order selected units\n(or all units) to retreat, hold position, or advance\nAdvancing units will attack and capture along the way");
        
        if(selectedUnits.Count > 0) {
            orderSelectedUnits(order);
        }
        else {
            orderAllUnits(order);
        }
    }
    
    public void orderUnit(Order order, ShipController unit) {
        unit.setOrder(order);
    }
    
    /// <summary>
    /// The selection is cleared after the orders are given, so each order applies once to the units
    /// chosen at that moment.
    /// </summary>
    public void orderSelectedUnits(Order order) {
        validateSelectedUnits();
        for(int i = 0; i < selectedUnits.Count; ++i) {
            orderUnit(order, selectedUnits[i]);
        }
        deselectAllUnits();
    }
    
    /// <summary>
    /// Uses the same filter as the empty-selection branch of setTargetUnit, plus a check that the
    /// ship has a ShipController component.
    /// </summary>
    public void orderAllUnits(Order order) {
        foreach(GameUnit u in GameUnit.mList) {
            GameShip s = (GameShip)u;
            // don't allow ordering of enemy or non-firing units
            if(s.team != 1) {
                continue;
            }
            
            // don't allow ordering of a powered down unit
            if(!s.mCtrl.canMove) {
                continue;
            }
            
            ShipController us = s.GetComponent<ShipController>();
            if(us) {
                orderUnit(order, us);
            }
        }
    }
    
    Vectrosity.VectorLine selectLine;
    
    /// <summary>
    /// Sets the static instance's cancelTap flag when a UI button is pressed.
    /// </summary>
    public void buttonPressed() {
        s_Game.cancelTap = true;
    }

    /// <summary>
    /// Expects twelve buttons in unit-id order. Button i for 0-5 is priced at unitCosts[i]. Hero
    /// button i for 6-11 is priced at unitCosts[i-6] * heroCostFactor, e.g. Tank Hero (10) gives
    /// 400 * 4 = 1600. An empty array returns at once.
    /// </summary>
    private void initUnitButtons()
    {
        if (unitButtons.Length == 0) return; // special case for quicklevel
        
        for(int i = 0; i < 6; ++i) {
            bool unlocked;
            // On "wsdrand" levels every unit is unlocked in memory and PlayerPrefs is neither read
            // nor written.
            if (levelPrefix == "wsdrand") {
                unlocked = true;
                unitUnlocked[i] = true;
            }
            else {
                unlocked = PlayerPrefs.GetInt("unitUnlocked" + i, 0) == 1;
                unitUnlocked[i] = unlocked;
            }
            unitButtons[i].GetComponent<ButtonSelectUnit>().init(unitCosts[i], false, unlocked, i, unitUnlockCosts[i]);
        }
        for(int i = 6; i < 12; ++i) {
            bool unlocked;
            if (levelPrefix == "wsdrand") {
                unlocked = true;
                unitUnlocked[i] = true;
            }
            else {
                unlocked = PlayerPrefs.GetInt("unitUnlocked" + i, 0) == 1;
                unitUnlocked[i] = unlocked;
            }
            unitButtons[i].GetComponent<ButtonSelectUnit>().init(unitCosts[i-6] * heroCostFactor, true, unlocked, i, unitUnlockCosts[i]); 
        }
    }
    
    /// <summary>
    /// Always opens the main help page. When conf.levelType is 0, the camera's far clip plane is
    /// pulled to just past the near plane, so almost nothing of the scene renders behind the panel.
    /// Otherwise the pause panel is hidden while help is shown.
    /// </summary>
    public void showHelpPanel()
    {
        backButtonAction = BackButtonAction.hideHelp;
        
        if (conf.levelType == 0)
        {
            helpPanel.gameObject.SetActive(true);
            Camera.main.farClipPlane = Camera.main.nearClipPlane + 0.1f;
        }
        else
        {
            helpPanel.gameObject.SetActive(true);
            panelPause.gameObject.SetActive(false);
        }
        
        helpPanelMain.gameObject.SetActive(true);
        helpPanelBasics.gameObject.SetActive(false);
        helpPanelAdvanced.gameObject.SetActive(false);
        helpPanelUnits.gameObject.SetActive(false);
    }

    /// <summary>
    /// With backButtonAction at hideHelp, the panel closes. After a sub-page has set goToHelpMain,
    /// Done instead reopens the main page, and showHelpPanel resets the action to hideHelp.
    /// </summary>
    public void helpPanelDonePressed()
    {
        if (backButtonAction == BackButtonAction.hideHelp)
        {
            hideHelpPanel();
        }
        else
        {
            showHelpPanel();
        }
    }
    
    /// <summary>
    /// Only records that the next Done should return to the main help page.
    /// </summary>
    public void showHelpBasics()
    {
        backButtonAction = BackButtonAction.goToHelpMain;
    }
    
    public void showHelpAdvanced()
    {
        backButtonAction = BackButtonAction.goToHelpMain;
    }
    
    public void showHelpUnits()
    {
        backButtonAction = BackButtonAction.goToHelpMain;
    }
    
    /// <summary>
    /// Undoes showHelpPanel. The far clip plane is set back to a fixed 150, not a saved value, so
    /// this must match the camera's normal setting.
    /// </summary>
    public void hideHelpPanel()
    {
        if (conf.levelType == 0)
        {
            helpPanel.gameObject.SetActive(false);
            Camera.main.farClipPlane = 150;
        }
        else
        {
            helpPanel.gameObject.SetActive(false);
            panelPause.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// With too few points, a forced hint shows the shortfall. Otherwise a confirmation whose
    /// yes-callback is unlockUnitConfirmed is shown. Example: with 5 points, Tank Hero (id 10, cost
    /// 6) gets the hint, while Artillery (id 5, cost 4) gets the dialog.
    /// </summary>
    public void unlockUnit(int unitId) {
        unitBeingUnlocked = unitId;
        if(PlayerPrefs.GetInt("unlockPoints",0) < unitUnlockCosts[unitId]) {
            showHint("force", "You don't have enouch Unlock-Points\nto unlock the " + unitNames[unitId] + "\nYou have " + PlayerPrefs.GetInt("unlockPoints", 0) + " Unlock-Points\nYou get one each time you win a campaign level");
        }
        else {
            if(unlockUnitPrompt) {
                unlockUnitPrompt.gameObject.SetActive(false);
            }
            showConfirmDialog("Do you want to pay " + unitUnlockCosts[unitId] + " Unlock-Points\nto unlock the " + unitNames[unitId] + "?" + "\n(You have " + PlayerPrefs.GetInt("unlockPoints", 0) + " unlock points)", "unlockUnitConfirmed");
        }
        timeSinceTap = 0;
    }
    
    /// <summary>
    /// Deducts the cost from the balance read at confirm time, with no second check. For example, 5
    /// points minus Artillery's 4 leaves 1. The unit is then stored as unlocked and the buttons
    /// rebuilt so they show the new state.
    /// </summary>
    public void unlockUnitConfirmed() {
        PlayerPrefs.SetInt("unlockPoints", PlayerPrefs.GetInt("unlockPoints", 0) - unitUnlockCosts[unitBeingUnlocked]);
        unitUnlocked[unitBeingUnlocked] = true;
        PlayerPrefs.SetInt("unitUnlocked" + unitBeingUnlocked, 1);
        initUnitButtons();
    }
    
    /// <summary>
    /// Toggles the unit panel and flips its toggle icon 180 degrees to point the other way.
    /// </summary>
    public void showHideUnitButtons() {
        if(unitButtonsPanel.activeSelf) {
            unitButtonsPanel.SetActive(false);
            unitPanelButtonIcon.transform.rotation = Quaternion.Euler(0,0,0);
        }
        else {
            unitButtonsPanel.SetActive(true);
            unitPanelButtonIcon.transform.rotation = Quaternion.Euler(0,0,180);
        }
    }
    
    public void showSkirmishModeFrontEndUi() {
        skirmishModeFrontEndUi.gameObject.SetActive(true);    
    }
    
    public void hideSkirmishModeFrontEndUi() {
        skirmishModeFrontEndUi.gameObject.SetActive(false);    
    }
    
    /// <summary>
    /// The icon is black when nothing can be upgraded or the cost is not strictly below energy[0],
    /// and white otherwise. Example: with a cost of 200, energy of 200 leaves it black and energy
    /// of 201 turns it white.
    /// </summary>
    public void updateResourceUpgradeButton() {
        float minCost = minCostToUpgradeResource();
        if(minCost == 0) {
            resourceUpgradeIcon.color = new Color(0,0,0,1f);
        }
        else {
            if(minCost < energy[0]) {
                resourceUpgradeIcon.color = new Color(1f,1f,1f,1f);
            }
            else {
                resourceUpgradeIcon.color = new Color(0,0,0,1f);
            }
        }
    }
    
    /// <summary>
    /// Rejects a quaternion with any NaN component and logs a warning.
    /// </summary>
    public bool quatIsValid(Quaternion q) {
        if(float.IsNaN(q.x) || float.IsNaN(q.y) || float.IsNaN(q.z) || float.IsNaN(q.w)) {
            Debug.LogWarning("Quaternion has NaN value");
            return false;
        }
        return true;
    }
    
    // cost of the cheapest upgrade of one of the player's resource structures, 0 if none can be upgraded
    public float minCostToUpgradeResource() {
        // Returns the fixed value 200 as soon as any level-1 structure is found. It returns 500
        // only when level-2 structures exist and none are at level 1, and 0 when neither exists.
        // These numbers are not read from costForLevel.
        bool foundLev2 = false;
        
        foreach(GameUnit u in GameUnit.mList) {
            GameShip s = (GameShip)u;
            if(s.energyGenRate > 0 && (!s.beingCaptured) && s.mCtrl != null && s.team == 1) {
                if(s.mCtrl.level == 1) {
                    return 200;
                }
                else if(s.mCtrl.level == 2) {
                    foundLev2 = true;
                }
            }
        }
        
        if(foundLev2) {
            return 500;
        }
        return 0;
    }
    
    // uses same logic as minCostToUpgradeResource, but does the upgrade
    public void upgradeBestResource() {
        // The candidate is the last affordable structure in list order that either comes first,
        // lies at a lower z than the current pick, or has a lower level. lowestLevel holds the
        // chosen structure's level, not a minimum over all of them.
        GameShip foundToUpgrade = null;
        float foundToUpgradeMinX = 100000;
        int lowestLevel = 100000;
        bool foundLev2 = false;
        
        foreach(GameUnit u in GameUnit.mList) {
            GameShip s = (GameShip)u;
            if(s.energyGenRate > 0 && (!s.beingCaptured) && s.mCtrl != null && s.team == 1 && s.mCtrl.level < 3) {
                
                // Example: A at z=10, level 2, then B at z=5, level 1, means B replaces A. Then C
                // at z=20, level 1, is neither nearer nor lower-level, so B stays.
                if((foundToUpgrade == null) || (s.transform.position.z < foundToUpgradeMinX) || (s.mCtrl.level < lowestLevel)) {
                    if(s.mCtrl.level + 1 <= s.mCtrl.maxLevel) {
                        if(s.mCtrl.costForLevel[s.mCtrl.level] <= energy[0]) {
                            foundToUpgrade = s;
                            foundToUpgradeMinX = s.transform.position.z;
                            lowestLevel = s.mCtrl.level;
                        }
                    }                    
                }
            }
        }
        
        // costForLevel is indexed by the current level to get the price of the next one, e.g.
        // costForLevel[1] for a level-1 structure. The sound plays at this component's position,
        // not the building's. The button is refreshed afterwards, whether or not an upgrade
        // happened.
        if(foundToUpgrade != null && (lowestLevel + 1 <= foundToUpgrade.mCtrl.maxLevel) && foundToUpgrade.mCtrl.costForLevel[lowestLevel] <= energy[0] && (!foundToUpgrade.beingCaptured)) {
            energy[0] -= foundToUpgrade.mCtrl.costForLevel[lowestLevel];
            s_Game.SendMessage("showNotification", "-" + foundToUpgrade.mCtrl.costForLevel[lowestLevel]);
            foundToUpgrade.mCtrl.upgradeLevel();
            s_Game.playSoundBuildingUpgrade( transform.position);
        }
        updateResourceUpgradeButton();
    }
    
    /// <summary>
    /// Does nothing when conf.levelType is 0. Otherwise each key shows its message once, since the
    /// key is stored in PlayerPrefs before showing. "force" shows every time. The game is paused,
    /// with the previous time scale saved first.
    /// </summary>
    public void showHint(string key, String message) {
        if (conf.levelType == 0)
        {
            return;
        }

        if(key == "force" || !PlayerPrefs.HasKey(key)) {
            PlayerPrefs.SetInt(key, 1);
            panelHint.gameObject.SetActive(true);
            timeScaleBeforeHint = Time.timeScale;
            Time.timeScale = 0;
            hintLabel.text = message;
            updateHintLabelSize();
            if (whichGame == GameScript.WhichGame.WarShowdown)
                panelHint.gameObject.SetActiveRecursively(true);
        }
    }
    

    /// <summary>
    /// Reuses the hint panel, swapping its single button for the two confirm buttons. It pauses
    /// time but does not save timeScaleBeforeHint.
    /// </summary>
    public void showConfirmDialog(String message, string yesFunc) {
        confirmDialogYesFunc = yesFunc;
        panelHint.gameObject.SetActive(true);
        hintLabel.text = message;
        hintButton.gameObject.SetActive(false);
        confirmButton1.gameObject.SetActive(true);
        confirmButton2.gameObject.SetActive(true);
        Time.timeScale = 0;
    }
    
    /// <summary>
    /// Any exception from Invoke is swallowed. The panel is then restored to hint mode and the game
    /// unpaused whether or not the callback ran.
    /// </summary>
    public void confirmDialogYes() {
        try {
            Invoke(confirmDialogYesFunc, 0);
        }
        catch {
        }
        hintButton.gameObject.SetActive(true);
        confirmButton1.gameObject.SetActive(false);
        confirmButton2.gameObject.SetActive(false);
        panelHint.gameObject.SetActive(false);
        unpause();
    }
    
    /// <summary>
    /// Restores the hint panel and unpauses without running the stored callback.
    /// </summary>
    public void confirmDialogNo() {
        hintButton.gameObject.SetActive(true);
        confirmButton1.gameObject.SetActive(false);
        confirmButton2.gameObject.SetActive(false);
        panelHint.gameObject.SetActive(false);
        unpause();
    }
    
    
    /// <summary>
    /// Shows a one-time hint, then upgrades the same way as upgradeBestResource.
    /// </summary>
    public void buttonUpgradeResourceStructure() {
        showHint("upgradeFactoryButtonHintShown", "This button will choose a base or factory to\nupgrade if you have enough resources\n(the same as tapping on the building)");
        upgradeBestResource();
    }
    
    /// <summary>
    /// The theme's enum value is used as an index into themeParents, so their order must follow the
    /// enum. All themes are hidden, then the chosen one is shown and the change broadcast. With no
    /// theme parents the call returns before levelTheme is changed.
    /// </summary>
    public void setLevelTheme(LevelTheme newLevelTheme) {
        if(themeParents.Length == 0) {
            return;
        }
        levelTheme = newLevelTheme;
        for(int i = 0; i < themeParents.Length; ++i) {
            themeParents[i].gameObject.SetActive(false);
        }
        themeParents[(int)levelTheme].gameObject.SetActive(true);

        BroadcastToAll("setLevelThemeMsg", levelTheme);

    }

    void Awake()
    {
    }
}// GameScript

/// <summary>
/// War Showdown's own scene references, read by GameScript through s_Game.
/// </summary>
public class GameScriptWarSD : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake, so the last instance to awake wins. GameScript reads the unit materials
	/// through it, so it must have awakened before any selection or targeting runs.
	/// </summary>
	public static GameScriptWarSD s_Game = null;
	
	// unit prefabs: infantry, sniper, grenadier, chopper, tank, artillery
	public Transform unitGuy, unitGirl, unitGrenadier, unitChopper, unitTank, unitMortarTank;
	
	// the enemy's resources and rate
	public UILabel labelRedCurrentRes, labelRedEnergyRate;
	
	/// <summary>
	/// unitTarget marks targets and the ground marker, unitSelected marks selected units, and
	/// unitShadow is restored on deselection.
	/// </summary>
	public Material unitTarget, unitSelected, unitShadow;
	
	void Awake () {
		s_Game = this;
	}
}
