/*
 * Runs the per-frame game logic for the partial GameScript class. UpdateSafe advances timers and
 * reads touch, mouse and key input. It drives the launch ad, difficulty panel, hints and tutorial,
 * adds each team's resources and runs the AI about once a second. It also plays the slowing
 * end-of-game camera pull and pushes overlapping units apart. handleBackButton is a small state
 * machine over backButtonAction, and each step sets what the next press will do. LateUpdate adds
 * debug keys, and removeAllShips clears units by game mode. Many branches set Time.timeScale to 0
 * to pause behind a panel, and later steps in the same frame see that paused state.
 */
using UnityEngine;
using System;

public partial class GameScript : MonoBehaviour
{
	void UpdateSafe()
	{
		// Feeds the once-per-second block in WarShowdown, which resets it to 0 once it reaches 1,
		// so any fraction beyond 1 is dropped.
		timeSincePeriodicUpdatesTasks += Time.deltaTime;
		
		// Together with the floor below, this makes soundsPlayedRolling drain by one unit per
		// second and never go negative.
		soundsPlayedRolling -= Time.deltaTime;
		
		timeSinceAdShown += Time.deltaTime;
		
		if (soundsPlayedRolling<0)
		{
			soundsPlayedRolling = 0;
		}
		
		// triggeredAd limits the launch ad to once per level load. It waits until the level has
		// run over a second and the stored totalWon count is non-zero.
		if (conf.levelType == 0 && !triggeredAd)
		{
			
			if (Time.timeSinceLevelLoad > 1 && PlayerPrefs.GetInt("totalWon",0) != 0)
			{
				triggeredAd = true;
				showLaunchAd();
			}
		}
		
		
		{
				// Each touch lifted this frame counts as a press at its screen position, so two
				// fingers lifted together give two Pressed calls.
				for (int i=0;i<Input.touchCount;i++)
				{
					Touch myTouch = Input.GetTouch(i);
					if (myTouch.phase == TouchPhase.Ended)
					{
						Pressed(myTouch.position);
					}
				}	
		}
		
		groundIndicatorTimeout -= Time.deltaTime;
		// The second test is true only on the frame the timeout crosses zero. For example, with
		// timeout 0.01 and deltaTime 0.02 it becomes -0.01, and -0.01+0.02 > 0, so the indicator
		// is hidden once rather than every frame.
		if (groundIndicatorTimeout<=0 && groundIndicatorTimeout+Time.deltaTime > 0)
		{
			groundIndicator.gameObject.SetActive(false);
		}
		
		
		if (whichGame == GameScript.WhichGame.WarShowdown)
		{
			if (conf.levelType == 0)
			{
				Time.timeScale = 1;
				
				// The skirmish button stays hidden until levelsPlayedwsdA has been stored as
				// non-zero.
				if (PlayerPrefs.GetInt("levelsPlayedwsdA",0) == 0)
				{
					skirmishButton.gameObject.SetActive(false);
				}
			}
			
			
			
			if (timeSincePeriodicUpdatesTasks >=1)
			{
				timeSincePeriodicUpdatesTasks =0;
				updateResourceUpgradeButton();
				if (Time.timeScale>1)
				{
					showHint("fastButtonHintShown","Tapping this button toggles the\ngame speed between slow, normal, and fast");
				}
				updateAiTarget();
			}
			
			if (Time.timeScale == 0)
			{
				newUi.gameObject.SetActive(false);
			}
			
			//main zoom controls
			float mouseScroll = Input.GetAxis("Mouse ScrollWheel");
			// Only the sign of the scroll is used, so each frame gives at most one zoom step
			// whatever the wheel delta.
			if (mouseScroll != 0)
			{
				if (mouseScroll>0)
				{
					zoomIn();
				}
				if (mouseScroll<0)
				{
					zoomOut();
				}
			}
						
			if (useMouseInput && Input.GetMouseButtonUp(1))
			{
				// Releasing the right mouse button ends a box drag. dragStarted is cleared so the
				// selection runs once per drag.
				if(dragStarted)
				{
					dragStarted=false;
					selectUnitsBox();
				}
			}
			
			
			// Tints each unit button white when energy[0] is strictly above its cost and the unit
			// is unlocked, otherwise black. Buttons 6–11 use the costs of 0–5 times
			// heroCostFactor; with cost 100 and factor 3, energy must exceed 300. An exception at
			// any index stops the remaining buttons for this frame, and they keep their previous
			// tint.
			if (unitButtons.Length>0)
			{
			try{
			if (energy[0] > unitCosts[0] && unitUnlocked[0])
			{
				unitButtons[0].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[0].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[1] && unitUnlocked[1])
			{
				unitButtons[1].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[1].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[2] && unitUnlocked[2])
			{
				unitButtons[2].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[2].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[3] && unitUnlocked[3])
			{
				unitButtons[3].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[3].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[4] && unitUnlocked[4])
			{
				unitButtons[4].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[4].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[5] && unitUnlocked[5])
			{
				unitButtons[5].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[5].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[0]*heroCostFactor && unitUnlocked[6])
			{
				unitButtons[6].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[6].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[1]*heroCostFactor && unitUnlocked[7])
			{
				unitButtons[7].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[7].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[2]*heroCostFactor && unitUnlocked[8])
			{
				unitButtons[8].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[8].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[3]*heroCostFactor && unitUnlocked[9])
			{
				unitButtons[9].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[9].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[4]*heroCostFactor && unitUnlocked[10])
			{
				unitButtons[10].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[10].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			
			if (energy[0] > unitCosts[5]*heroCostFactor && unitUnlocked[11])
			{
				unitButtons[11].GetComponent<ButtonSelectUnit>().icon.color = new Color(1,1,1,1);
			}else
			{
				unitButtons[11].GetComponent<ButtonSelectUnit>().icon.color = new Color(0,0,0,1);
			}
			}catch
			{
			}
			}
		}
		
		if (uiRoot2d == null)
		{
			// Searches by name every frame until the UI root is found, then uses the cached
			// component.
			GameObject uiObj = GameObject.Find("UI Root (2D)");
			if (uiObj != null)
			{
				uiRoot2d = uiObj.GetComponent<UIRoot>();
			}
		}
		
		// showedMessage pauses the game only after the level has run 0.05 s, then clears itself so
		// the pause is applied once.
		if (showedMessage && levelTime > 0.05f)
		{
			Time.timeScale = 0;
			showedMessage = false;
		} else
		if (conf.levelType != 0 && levelTime < 0.1f && levelTime+Time.deltaTime >= 0.1f && tutorialStep <1)
		{
			levelTime += Time.deltaTime;
			// Reached only on the frame levelTime crosses 0.1 s, on non-menu levels with no
			// tutorial running. levelTime is also increased further down, so on this frame it
			// advances twice.
			if (firstTimePlayingLevel && levelPrefix == "first" && levelNum == 1)
			{
				// The first play of level "first" 1 skips the difficulty panel and sets difficulty
				// 3 directly.
				setNewDifficulty(3);
			}else {
				if (whichGame == GameScript.WhichGame.GameOfWar || whichGame == GameScript.WhichGame.WarShowdown)
				{
					backButtonAction = BackButtonAction.exitToMainMenu;
					panelDifficulty.gameObject.SetActive(true);
					
					if (whichGame == GameScript.WhichGame.WarShowdown)
					{
						// Large maps, where xMax is over 25 or zMax is over 75, start two zoom
						// steps further out.
						if (xMax > 25 || zMax > 75)
						{
							zoomOut();
							zoomOut();
						}
					}
					
					// Scales the panel to half on screens under 300 px tall and to three quarters
					// under 450. Taller screens keep its existing scale.
					if (Screen.height < 300)
					{
						panelDifficulty.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
					}else if (Screen.height < 450)
					{
						panelDifficulty.transform.localScale = new Vector3(0.75f,0.75f,0.75f);
					}
					
					Time.timeScale = 0;
					
					pauseButton.gameObject.SetActive(false);
					fastForwardButton.gameObject.SetActive(false);
				}
			}
		}
		
		
		timeSinceSpawn1 += Time.deltaTime;
		timeSinceSpawn2 += Time.deltaTime;
		timeSinceTap += Time.deltaTime;
		levelTime += Time.deltaTime;
		AIBlockedLastTime += Time.deltaTime;
		timeSinceCannonSfx += Time.deltaTime;
		
		timeSinceCombatVoice += Time.deltaTime;
		
		timeUntilHideNotifitcationLabel -= Time.deltaTime;
		
		timeUntilNextTutorialStep -= Time.deltaTime;
		
		if (whichGame == GameScript.WhichGame.PvA)
		{
			// godShots regenerates at half a shot per second times bigCannonGenRateFactor, capped
			// at bigCannonMaxAmmo. A factor of 2 gives one shot per second.
			godShots += Time.deltaTime*0.5f*GamePvA.s_GamePvA.bigCannonGenRateFactor;
			if (godShots > GamePvA.s_GamePvA.bigCannonMaxAmmo)
			{
				godShots = GamePvA.s_GamePvA.bigCannonMaxAmmo;
			}
		}
		
		camMovedFramesAgo++;
		
		// camMovedFramesAgo counts frames since the camera moved. It is held at 0 for the first
		// 0.25 s and while the end-game camera pull runs.
		if (levelTime < 0.25f)
		{
			camMovedFramesAgo = 0;
		}
		
		
		// timeSincePause counts seconds of running time since the last paused frame.
		if (Time.timeScale == 0)
		{
			timeSincePause = 0;
		}else
		{
			timeSincePause += Time.deltaTime;
		}
		
		if (levelTime>1 )
		{
			hasCheckedHint = true;
			
			checkShowHint();
		}
		
		// True only on the frame levelTime crosses 2.25 s. The hard-difficulty hint shows when the
		// stored difficulty is above 3 and no tutorial is running.
		if (levelTime>2 + 1/4.0f && levelTime-Time.deltaTime <= 2 + 1/4.0f)
		{
			if (PlayerPrefs.GetInt("newDifficulty",3)>3 && tutorialStep == 0)
			{
				showHint("hardDifSelectedHintShown","The enemy produces resources at a\nfaster rate on the hard difficulties");
			}
			
		}
		
		if (timeUntilHideNotifitcationLabel < 0)
		{
			notificationLabel.gameObject.active = false;
		}
		
		if (tutorialStep > 0)
		{
			if (timeUntilNextTutorialStep < 0)
			{
				nextTutorialStep();
			}
			tutorialUpdate();
		}
		
		//THIS IS USED FOR PC AS BACK BUTTON
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			handleBackButton();
		}
		
		
		
		//the touch input for camera move i in a seperate script now
		//this is really just the select and attack action
		
		
		if(whichGame == GameScript.WhichGame.WarShowdown)
		{
			// Two touches further apart than a sixth of the screen width mark the corners of a
			// selection box. Each touch is raycast up to 100 units against the renderFirst layer
			// and lifted 1.5 units. A touch whose ray misses keeps its previous corner.
			if (Input.touchCount == 2)
			{
				Touch t0 = Input.GetTouch(0);
				Touch t1 = Input.GetTouch(1);
				if (Vector3.Magnitude(t0.position - t1.position) > Screen.width/6.0f)
				{
					dragStartPos2d = Input.GetTouch(0).position;
					Ray r;
                	r = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                	RaycastHit hit;
                	
					if (Physics.Raycast(r,out hit,100,1 << LayerMask.NameToLayer("renderFirst")))
					{
						dragStartPos = hit.point + Vector3.up*1.5f;
					}
					
					dragEndPos2d = Input.GetTouch(1).position;
					Ray r1;
					r1 = Camera.main.ScreenPointToRay(Input.GetTouch(1).position);
                	RaycastHit hit1;
                	
					if (Physics.Raycast(r1,out hit1,100,1 << LayerMask.NameToLayer("renderFirst")))
					{
						dragEndPos = hit1.point + Vector3.up*1.5f;
					}
					updateSelectLine();
					cancelTap = true;
					prevTouchCount = Input.touchCount;
				}
				
			}
		
			// Runs on the frame the finger count drops from two or more to fewer than two. It
			// selects the units in the box once and then clears the corners.
			if (dragStartPos != Vector3.zero && prevTouchCount > 1 && Input.touchCount <2)
			{
				selectUnitsBox();
				dragStartPos = dragEndPos = Vector3.zero;
				cancelTap = false;
			}
		}
		// Records this frame's count, so the check above sees the previous frame's value next
		// time.
		prevTouchCount = Input.touchCount;
		
		//stop a bug where we detect a drag but the user doesn't actually hold and move the cursor
		if (!useMouseInput && Input.touchCount == 0)
		{
			dragEndPos = dragStartPos = Vector3.zero;
			dragStarted = false;
		}
		
		//game over zoom
		if (teamWon > 0 && Time.timeScale > 0)
		{
			if (Time.timeScale < 0.05f)
			{
				backButtonAction = BackButtonAction.exitToMainMenu;
				
				panelEndLevel.gameObject.SetActiveRecursively(true);
				panelInGame.gameObject.SetActiveRecursively(false);
				if (newUi)
				{
					newUi.gameObject.SetActive(false);
				}
				
				if (teamWon == 1)
				{
					nextLevelButton.gameObject.SetActiveRecursively(true);
					
					// The default win text is used only if no endMessage was set earlier.
					if (endMessage == string.Empty)
					{
						if (whichGame == GameScript.WhichGame.GameOfWar)
						{
							endMessage = "!You Win!";
						}else
						if (whichGame == GameScript.WhichGame.WarShowdown)
						{
							endMessage = "Victory";
							
						}
					}
					labelEndLevelMessage.text = endMessage;
					
					if (labelEndLevelMessage2 != null)
					{
						// The second label is blank on wsdrand levels or when the last two units
						// are already unlocked, otherwise it shows the stored unlock points.
						if (levelPrefix == "wsdrand"
							|| ((unitUnlocked[unitUnlocked.Length-1] && unitUnlocked[unitUnlocked.Length-2]))
							)
						{
							labelEndLevelMessage2.text = String.Format("");
						}else
						{
							labelEndLevelMessage2.text = String.Format("Unit unlock points: {0}",PlayerPrefs.GetInt("unlockPoints",0));
						}
					}
					PlayClipAtPoint(audioWin, Camera.mainCamera.transform.position,0.3f);
					PlayClipAtPoint(audioWin2, Camera.mainCamera.transform.position,0.3f);
					// For example, prefix "first" and level 7 give "first07", so the events logged
					// are PlayerWon and PlayerWonfirst07.
					string levelName = String.Format("{0}{1:00}",levelPrefix,levelNum);
					Prime31.FlurryAnalytics.logEvent("PlayerWon");
					Prime31.FlurryAnalytics.logEvent("PlayerWon"+levelName);
					
					// In trial mode, a win on level 3 prompts to buy. Wins beyond level 4 also
					// hide the next-level button.
					if (trialMode && levelNum == 3)
					{
						promptToBuy();
					}
					
					if (trialMode && levelNum > 4)
					{
						nextLevelButton.gameObject.SetActiveRecursively(false);
						promptToBuy();
					}
				}else
				{
					nextLevelButton.gameObject.SetActiveRecursively(false);
					if (whichGame == GameScript.WhichGame.GameOfWar)
					{
						labelEndLevelMessage.text = "$ You Lost $";
					}else
					if (whichGame == GameScript.WhichGame.WarShowdown)
					{
						labelEndLevelMessage.text = "Defeat";
					}
					PlayClipAtPoint(audioLose, Camera.mainCamera.transform.position,0.3f);
					
					PlayClipAtPoint(audioShipDestroyed3, Camera.mainCamera.transform.position,0.3f);
					
					string levelName = String.Format("{0}{1:00}",levelPrefix,levelNum);
					Prime31.FlurryAnalytics.logEvent("PlayerLost");
					Prime31.FlurryAnalytics.logEvent("PlayerLost"+levelName);
				}
				
				Time.timeScale = 0;
				
			}else
			{
				Time.timeScale -= Time.deltaTime*2;
			}
			
			//don't move out too far
			if (Time.timeScale < 0.2f)
			{
				// Holds the time scale at 0.2 until the camera reaches its stop point: z at least
				// zMax-20 on a win, or at most zMin-13.5 on a loss. The freeze therefore waits for
				// the camera.
				if (teamWon == 1)
				{
					Vector3 thisPosition = mainCam.transform.position;
					if (thisPosition.z < zMax-20)
					{
						Time.timeScale = 0.2f;
					}
				}
				if (teamWon == 2)
				{
					if (mainCam.transform.position.z > zMin-13.5f)
					{
						Time.timeScale = 0.2f;
					}
				}
			}
			
			// Dividing the scaled frame time by the scale recovers about the real frame time, so
			// the pull speed stays steady as time slows. The 0.001 avoids dividing by zero. At 60
			// fps this gives about 6.7, or 1 unit per frame after the 0.15 factor. A win makes it
			// negative, so z increases toward zMax.
			float pullFactor = Time.deltaTime*400/(Time.timeScale+0.001f);
			
			if (teamWon == 1)
			{
				pullFactor = -pullFactor;
			}
			
			float lrFactor = 0;
			
			// The camera follows sideways only when the winning unit is more than 10 units off in
			// x. Because of the sign flip in newX, it moves toward the unit. The cap of ±3 limits
			// this to 0.45 units per frame.
			if (gameWinUnit)
			{
				if (gameWinUnit.transform.position.x - mainCam.transform.position.x> 10)
				{
					lrFactor = - (Time.deltaTime*400)/(Time.timeScale+0.001f);
				}
				
				if (gameWinUnit.transform.position.x - mainCam.transform.position.x < -10)
				{
					lrFactor = (Time.deltaTime*400)/(Time.timeScale+0.001f);
				}
			}
			
			if (Mathf.Abs(lrFactor) > 3)
			{
				if (lrFactor>3)
				{
					lrFactor = 3.0f;
				}
				if (lrFactor < -3)
				{
					lrFactor = -3.0f;
				}
				
			}
			
			float newZ = mainCam.transform.position.z- pullFactor*0.15f;
			float newX = mainCam.transform.position.x- lrFactor*0.15f;
			
			// Keeps the camera z within zMin-15.5 to zMax-15 whatever the pull.
			newZ = Mathf.Clamp(newZ,zMin-15.5f,zMax-15.0f); // i added fudge factors because i am lazy
			
			mainCam.transform.position = new Vector3(newX,mainCam.transform.position.y,newZ);
			camMovedFramesAgo = 0;
		}
		
		try
		{
			// An exception here is printed and the frame continues with the rates already set.
			updateEnergyGenRates();
		}catch
		{
			print("Exception in updateEnergyGenRates();");
		}
		// Snapshot of energy[0] before this frame's income, used to detect when the 201 and 500
		// thresholds are crossed.
		float oldEnemyEnergy = energy[0];
		
		// Income is added only outside menus and tutorials. GameOfWar and WarShowdown cap each
		// team at 9999, while other modes are left uncapped.
		if (tutorialStep == 0 && conf.levelType != 0)
		{
			
			for (int i=0;i<maxTeams;i++)
			{
				
				
				energy[i]+= energyRate[i]*Time.deltaTime;
				if (whichGame == GameScript.WhichGame.GameOfWar)
				{
					if (energy[i]>9999)
					{
						energy[i]=9999;
					}
				}else
				if (whichGame == GameScript.WhichGame.WarShowdown)
				{
					if (energy[i]>9999)
					{
						energy[i]=9999;
					}
				}
			}
		}
		
		
		
		// Fires on the frame energy[0] first reaches 201. Storing the key makes the hint show only
		// once, and the game pauses behind it.
		if (oldEnemyEnergy < 201 && energy[0] >= 201 && !PlayerPrefs.HasKey("200Hint"))
		{
			hintLabel.transform.localScale = new Vector3(28,28,1);
			PlayerPrefs.SetInt("200Hint",1);
			panelHint.gameObject.SetActive(true);
			Time.timeScale = 0;
			if (whichGame == GameScript.WhichGame.GameOfWar)
			{
				panelHint.gameObject.SetActiveRecursively(true);
				hintLabel.text = "Remember that with 200 gold you can" +
				"\nupgrade a town to level 2 and increase" +
				"\nit's gold production by tapping on it";
					
			}else
			if (whichGame == GameScript.WhichGame.WarShowdown)
			{
				updateHintLabelSize();
				hintLabel.text = "Remember that with 200 resources you can"+
				"\nupgrade a factory to level 2 to increase"+
				"\nit's production by tapping on it";
			}
		}
		
		if (oldEnemyEnergy < 500 && energy[0] >= 500 && !PlayerPrefs.HasKey("500Hint"))
		{
			hintLabel.transform.localScale = new Vector3(28,28,1);
			PlayerPrefs.SetInt("500Hint",1);
			panelHint.gameObject.SetActive(true);
			Time.timeScale = 0;
			if (whichGame == GameScript.WhichGame.GameOfWar)
			{
				panelHint.gameObject.SetActiveRecursively(true);
				hintLabel.text = "With 500 gold you can"+
				"\nlaunch a super-ship!" + 
				"\n"+
				"\nOr upgrade a level 2 town to level 3";
			}else
			if (whichGame == GameScript.WhichGame.WarShowdown)
			{
				updateHintLabelSize();
				hintLabel.text = "With 500 resources you can"+
				"\nupgrade a level 2 structure to level 3";
			}
		}
		
		if (conf.levelType == 1)
		{
			// Runs the AI about once per second of levelTime. lastAITime is set before the call,
			// so an exception does not cause a retry every frame.
			if (levelTime-lastAITime>1)
			{
				lastAITime = levelTime;
				try
				{
					runAI();
				}catch (Exception e)
				{
					print("Exception in runAI():"+e.Message);
				}
			}
			if (whichGame == GameScript.WhichGame.PvA)
			{
				// Only the indexed arguments appear, and "0." rounds to a whole number. For PvA
				// the second label shows energyRate[0], godShots and energy[1], for example "12/s
				// 3 450".
				resourceLabel.text = String.Format("{0:0.}",energy[0],energy[1],energyRate[0],energyRate[1],
				1.0f/Time.deltaTime,AIScaleFactor);
				
				resourceLabel2.text = String.Format("{2:0.}/s {6:0.} {1:0.}",energy[0],energy[1],energyRate[0],energyRate[1],
				1.0f/Time.deltaTime,AIScaleFactor,godShots);
			}else
			if (whichGame == GameScript.WhichGame.GameOfWar)
			{
				resourceLabel.text = String.Format("{0:0.}",energy[0],energy[1],energyRate[0],energyRate[1],
				1.0f/Time.deltaTime,AIScaleFactor);
				
				resourceLabel2.text = String.Format("{2:0.}/s",energy[0],energy[1],energyRate[0],energyRate[1],
				1.0f/Time.deltaTime,AIScaleFactor);
			}else
			if (whichGame == GameScript.WhichGame.WarShowdown)
			{
				resourceLabel.text = String.Format("{0:0.}",energy[0],energy[1],energyRate[0],energyRate[1],
				1.0f/Time.deltaTime,AIScaleFactor);
				
				resourceLabel2.text = String.Format("{2:0.}/s",energy[0],energy[1],energyRate[0],energyRate[1],
				1.0f/Time.deltaTime,AIScaleFactor);
				
				//used to show that enemy produces resources faster in the higher difficulties
				GameScriptWarSD.s_Game.labelRedCurrentRes.text = String.Format("{0:0.}",energy[1]);
				GameScriptWarSD.s_Game.labelRedEnergyRate.text = String.Format("{0:0.}/s",energyRate[1]);
			}
		}
		
		// Pushes apart each pair of live units once, since x starts after i. This runs every frame
		// at quality above 2, otherwise on even frames. Units within 4 units, or 2.5 in
		// WarShowdown (the squared limits 16 and 6.25), separate horizontally at 0.5 units per
		// second each.
		if (QualityScript.s_qualityNum > 2 || Time.frameCount %2 == 0)
		{
			for (int i=0;i<GameUnit.mList.Count;i++)
			{
				for (int x=i+1;x<GameUnit.mList.Count;x++)
				{
					try
					{
						GameShip uUnit1 = GameUnit.mList[i];
						if (uUnit1 == null)
						{
							continue;
						}
						if (uUnit1.health.x<=0)
						{
							continue;
						}
						
						GameShip uUnit2 = GameUnit.mList[x];
						if (uUnit2 == null)
						{
							continue;
						}
						if (uUnit2.health.x<=0)
						{
							continue;
						}
						
						float dist = (uUnit1.transform.position - uUnit2.transform.position).sqrMagnitude;
						float distreq = 16;
						if (whichGame == GameScript.WhichGame.WarShowdown)
						{
							distreq = 6.25f;
						}
						if (dist <distreq) // 16 in pvp
						{
							Vector3 dir = (uUnit1.transform.position - uUnit2.transform.position);
							dir.y = 0;
							// In PvA the push is along z only. A negative z leaves a zero vector
							// after Normalize, so the pair moves only when unit1 has the larger z.
							if (whichGame == GameScript.WhichGame.PvA)
							{
								dir.x = 0;
								if (dir.z < 0)
								{
									dir.z = 0;
								}
							}
							dir.Normalize();
							if (uUnit1.mCtrl != null && uUnit1.mCtrl.canMove)
							{
								uUnit1.transform.position += dir*Time.deltaTime*0.5f;
							}
							if (uUnit2.mCtrl != null && uUnit2.mCtrl.canMove)
							{
								uUnit2.transform.position -= dir*Time.deltaTime*0.5f;
							}
						}
					}catch
					{
					}
				}
			}
		}
	}
	
	void handleBackButton()
	{
		// During a tutorial, back always returns to the main menu. Otherwise each case acts and
		// sets what the next press does: world select leads to main menu, which leads to quit.
		if (tutorialStep>0)
		{
			loadMainMenu();
			return;
		}
		
		switch (backButtonAction)
		{
			case BackButtonAction.exitToMainMenu:
				loadMainMenu();
			break;
			
			
			case BackButtonAction.goToMainMenu:
				GameObject cam = GameObject.Find("Main Camera");
				cam.GetComponent<CamLerp>().setNewNode(mainMenuNode);
				backButtonAction = BackButtonAction.quit;	
			break;
			
			
			case BackButtonAction.goToWorldSelect:
				cam = GameObject.Find("Main Camera");
				cam.GetComponent<CamLerp>().setNewNode(worldSelectNode);
				backButtonAction = BackButtonAction.goToMainMenu;	
			break;
			
			
			case BackButtonAction.quit:
				Application.Quit();
			break;
			
			
			case BackButtonAction.pause:
				pause();
			break;
			
			
			case BackButtonAction.unpause:
				unpause();
			break;
			
			
			case BackButtonAction.goToHelpMain:
				
				if (conf.levelType == 0)
				{
					backButtonAction = BackButtonAction.hideHelp;
				}else
				{
					backButtonAction = BackButtonAction.hideHelp;
				}
				showHelpPanel();
				
			break;
			
			
			// Leaving help returns to quit on the menu level (type 0) or to pause inside a level.
			case BackButtonAction.hideHelp:
				if (conf.levelType == 0)
				{
					backButtonAction = BackButtonAction.quit;
				}else
				{
					backButtonAction = BackButtonAction.pause;
				}
				hideHelpPanel();
			break;
			
		}
		
	}
	
	public static string ScreenShotName(int width, int height)
	{
	    // Builds a path in a screenshots folder beside the data folder, for example
	    // screen_1920x1080_ followed by a timestamp. Shots taken within the same second share a
	    // name.
	    return string.Format("{0}/../screenshots/screen_{1}x{2}_{3}.png", 
	                             	Application.dataPath, 
	                             	width, height, 
	                             	System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
	
		void LateUpdate()
	{
		// Debug keys: 1 toggles the time scale between 0 and 0.1, and 2, 3 and 4 set 0.25, 1 and
		// 2. Key 5 captures a screenshot at twice the screen size, and W and L force a win or
		// loss.
		if (DEBUG_BUILD)
		{
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				if (Time.timeScale==0)
				{
					Time.timeScale = 0.1f;
				}else
				{
					Time.timeScale = 0;
				}
			}
			if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				Time.timeScale = 0.25f;
			}
			if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				Time.timeScale = 1f;
			}
			if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				Time.timeScale = 2f;
			}
			if (Input.GetKeyDown(KeyCode.Alpha5))
			{
				Application.CaptureScreenshot(ScreenShotName(Screen.width, Screen.height),2);
			}
			if (Input.GetKeyDown(KeyCode.W))
			{
				notifyTeamWon(1);
			}
			if (Input.GetKeyDown(KeyCode.L))
			{
				notifyTeamWon(2);
			}
		}
	}
	
	void removeAllShips()
	{
		// WarShowdown destroys every unit whose controller can move. Other modes only mark units
		// of type "ship" as destroyed with timeSinceDeath 6, leaving them in the list.
		if (whichGame == GameScript.WhichGame.WarShowdown)
		{
			for (int i=0;i<GameUnit.mList.Count;i++)
			{
				GameShip gameShip = GameUnit.mList[i];
				if (gameShip.mCtrl.canMove)
				{
					gameShip.gameObject.BroadcastMessage("destroyMe",SendMessageOptions.DontRequireReceiver);
					i--;//broadcast message destroyes the game object so it's immediatly removed from the list
				}
			}
		}else
		{
			foreach (GameUnit mUnit in GameUnit.mList)
			{
				GameShip gameShip = (GameShip)mUnit;
				if (gameShip.mCtrl.unitType == "ship")
				{
					gameShip.mDestroyed = true;
					gameShip.timeSinceDeath = 6;
				}
			}
		}
	}
}
