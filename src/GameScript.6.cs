using UnityEngine;
using Prime31;

public partial class GameScript : MonoBehaviour
{
	// the menu's worlds in order, and how many levels each has
	static string[] worldPrefixes = new string[] { "wsdA", "wsdB", "wsdrandA", "wsdrandB" };
	static int[] worldLevelCounts = new int[] { 3, 3, 40, 40 };

	public void pause() {
		// ButtonPause reads a zero time scale as paused
		Time.timeScale = 0;
		panelPause.gameObject.SetActive(true);
		backButtonAction = BackButtonAction.unpause;
	}

	public void unpause() {
		panelPause.gameObject.SetActive(false);
		Time.timeScale = 1;
		// a button that stopped time left its cancelTap unused
		cancelTap = false;
		if (conf.levelType != 0) {
			backButtonAction = BackButtonAction.pause;
			// UpdateSafe hid it while time stood still
			if (newUi && tutorialStep == 0) {
				newUi.gameObject.SetActive(true);
			}
		}
	}

	public void updateTrialMode() {
		// no store is reached here: only the free build is out of the trial
		trialMode = !freeVersion;
		if (trialButton) {
			trialButton.gameObject.SetActive(trialMode);
		}
	}

	void promptToBuy() {
		trialPanel.gameObject.SetActive(true);
	}

	void setNewDifficulty(int newDifficulty) {
		PlayerPrefs.SetInt("newDifficulty", newDifficulty);
		// the AI's income factor: 0.98 at 3, 0.15 a step
		AIScaleFactor = 0.98f + (newDifficulty - 3) * 0.15f;
		panelDifficulty.gameObject.SetActive(false);
		pauseButton.gameObject.SetActive(true);
		fastForwardButton.gameObject.SetActive(true);
		if (newUi) {
			newUi.gameObject.SetActive(true);
		}
		Time.timeScale = 1;
		backButtonAction = BackButtonAction.pause;
	}

	public void notifyTeamWon(int team) {
		// only the first call of a level counts
		if (teamWon != 0 || conf.levelType == 0) {
			return;
		}
		teamWon = team;

		if (team == 1) {
			PlayerPrefs.SetInt("totalWon", PlayerPrefs.GetInt("totalWon", 0) + 1);
			PlayerPrefs.SetInt("wonInARow", PlayerPrefs.GetInt("wonInARow", 0) + 1);
			PlayerPrefs.SetInt("lostInARow", 0);

			// campaign progress (the skirmish keeps none)
			if (levelPrefix != "wsdrand") {
				if (PlayerPrefs.GetInt("levelsUnlocked" + levelPrefix, 0) < levelNum + 1) {
					PlayerPrefs.SetInt("levelsUnlocked" + levelPrefix, levelNum + 1);
				}
				PlayerPrefs.SetInt("unlockPoints", PlayerPrefs.GetInt("unlockPoints", 0) + 1);

				// the beaten marker WorldPanel shows
				string key = string.Format("difBeaten{0:0}{1:0}", levelPrefix, levelNum);
				int dif = PlayerPrefs.GetInt("newDifficulty", 3);
				if (PlayerPrefs.GetInt(key, 0) < dif) {
					PlayerPrefs.SetInt(key, dif);
				}

				// the world's last level opens the next world
				int w = System.Array.IndexOf(worldPrefixes, levelPrefix);
				if (w > -1 && w + 1 < worldPrefixes.Length && levelNum >= worldLevelCounts[w]) {
					string next = "levelsUnlocked" + worldPrefixes[w + 1];
					if (PlayerPrefs.GetInt(next, 0) < 1) {
						PlayerPrefs.SetInt(next, 1);
					}
				}
			}
		} else {
			PlayerPrefs.SetInt("totalLost", PlayerPrefs.GetInt("totalLost", 0) + 1);
			PlayerPrefs.SetInt("lostInARow", PlayerPrefs.GetInt("lostInARow", 0) + 1);
			PlayerPrefs.SetInt("wonInARow", 0);
		}
		PlayerPrefs.Save();
	}

	void reloadLevel() {
		// Start rebuilds the level from the stored prefix, number and seed
		Application.LoadLevel(Application.loadedLevelName);
	}

	void loadMainMenu() {
		PlayerPrefs.SetString("levelPrefix", "MainMenu");
		Time.timeScale = 1;
		loadSceneLoader();
	}

	void showNotification(string text) {
		notificationLabel.text = text;
		notificationLabel.gameObject.active = true;
		// UpdateSafe hides it when this runs out
		timeUntilHideNotifitcationLabel = 1.5f;
	}

	void showLaunchAd() {
		if (showFlurryAds) {
			Prime31.FlurryAds.displayAd("startup", FlurryAdPlacement.INTERSTITIAL_OVERALL, 1000);
			timeSinceAdShown = 0;
		}
	}

	void showMoreGames() {
		moreGamesUi.gameObject.SetActive(true);
	}

	void checkShowHint() {
		// the level's own hint, once: on its first play, not in the tutorial
		if (numHintsShownInLevel > 0 || !firstTimePlayingLevel || tutorialStep != 0 || string.IsNullOrEmpty(conf.hint)) {
			return;
		}
		numHintsShownInLevel++;
		showHint(string.Format("levelHintShown{0}{1}", levelPrefix, levelNum), conf.hint);
	}

	void setActiveUnitType(string unitType) {
		activeUnitType = unitType;
	}

	void setActiveUnitLevel(int unitLevel) {
		activeUnitLevel = unitLevel;
	}

	void audioMuteChanged() {
		isMuted = PlayerPrefs.GetInt("muted", 0) != 0;
		AudioListener.volume = isMuted ? 0 : 1;
		// the music follows the mute too
		musicMuteChanged();
	}

	void musicMuteChanged() {
		// a checkbox may call before Start found the source
		if (!bgMusicSource) {
			return;
		}
		bool on = PlayerPrefs.GetInt("music", 1) != 0 && !isMuted;
		bgMusicSource.volume = on ? 1 : 0;
		if (on && !bgMusicSource.isPlaying) {
			bgMusicSource.Play();
		}
	}

	void BroadcastToAll(string fun, object msg) {
		// every root object of the scene, down its children
		foreach (GameObject go in GameObject.FindObjectsOfType(typeof(GameObject))) {
			if (go && go.transform.parent == null) {
				go.BroadcastMessage(fun, msg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void playSoundBuildingUpgrade(Vector3 pos) {
		PlayClipAtPoint(audioBuildingUpgrade, pos);
		if (UpgradeFX) {
			Instantiate(UpgradeFX, pos, Quaternion.identity);
		}
	}

	// a structure the player tapped was upgraded: the tutorial's step 9 waits for it
	void structureUpgraded() {
		if (tutorialStep == 9) {
			nextTutorialStep();
		}
	}

	void addSpawnShipFX(Vector3 pos, ShipController unit) {
		if (SpawnShipFX) {
			Instantiate(SpawnShipFX, pos, Quaternion.identity);
		}
		// the enemy's units have their own spawn sound
		GameShip gs = unit ? unit.GetComponent<GameShip>() : null;
		if (gs && gs.team == 2) {
			PlayClipAtPoint(audioSpawnShip2, pos);
		} else {
			PlayClipAtPoint(audioSpawnShip, pos);
		}
	}

	void addLaunchIndicator2(float spawnX) {
		// addLaunchIndicator's mirror, measured from the enemy's edge
		Transform newIndicator = (Transform)Instantiate(LaunchIndicator2);
		newIndicator.position = new Vector3(spawnX, 0.26f, zMax - 33);
	}

	public void fastForwardButtonPressed() {
		// normal -> fast -> slow -> normal; nothing while time is stopped
		if (Time.timeScale == 0) {
			return;
		}
		if (Time.timeScale == 1) {
			Time.timeScale = 2;
		} else if (Time.timeScale == 2) {
			Time.timeScale = 0.5f;
		} else {
			Time.timeScale = 1;
		}
	}

	public void nextLevelButtonPressed() {
		// after a world's last level comes the next world's first; after the last world's, the menu
		int w = System.Array.IndexOf(worldPrefixes, levelPrefix);
		if (w > -1 && levelNum >= worldLevelCounts[w]) {
			if (w + 1 == worldPrefixes.Length) {
				loadMainMenu();
				return;
			}
			PlayerPrefs.SetString("levelPrefix", worldPrefixes[w + 1]);
			PlayerPrefs.SetInt("levelNum", 1);
		} else {
			PlayerPrefs.SetInt("levelNum", PlayerPrefs.GetInt("levelNum", 0) + 1);
		}
		loadSceneLoader();
	}

	public void hintButtonPressed() {
		panelHint.gameObject.SetActive(false);
		Time.timeScale = timeScaleBeforeHint;
		cancelTap = false;
		// UpdateSafe hid it while the hint stopped time
		if (Time.timeScale > 0 && conf.levelType != 0 && tutorialStep == 0 && newUi) {
			newUi.gameObject.SetActive(true);
		}
	}
}
