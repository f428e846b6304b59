/*
 * Runs the in-level tutorial scripts, positional sound playback, touch and drag input, team income
 * rates and where new units may spawn. Gesture events hooked in OnEnable drive Pressed and
 * dragging. Pressed raycasts a tap and either notifies the tapped unit or spawns one at a z from
 * findSpawnZForPos. dragging pans the camera and advances the tutorial at steps 3, 4 and 13.
 * Shared state includes the energy array, tutorialStep, timeUntilNextTutorialStep and the
 * dragStarted/cancelTap flags that let a drag suppress the tap that ends it.
 */
using System;
using UnityEngine;
using DecalSystem;
using Vectrosity;




public partial class GameScript : MonoBehaviour
{
	/// <summary>
	/// Moves tutorialStep forward by one and sets up the UI for that step. blockDefense and
	/// WarShowdown each run their own 18-step script, and any other mode does nothing here. Step 18
	/// resets tutorialStep to 0, which ends the tutorial.
	/// </summary>
	void nextTutorialStep() {
		if (whichGame == WhichGame.blockDefense) {
			tutorialStep++;

			// Defaults for every step: the next button is hidden and the wait is 1000000f, which
			// is effectively "wait for player input". Each step below changes these as it needs.
			bool showNextButton = false;
			timeUntilNextTutorialStep = 1000000f;
			if (tutorialStep == 1) {
				pauseButton.gameObject.SetActive(false);
				fastForwardButton.gameObject.SetActive(false);
				tutorialBackdrop.gameObject.active = true;
				if (tutorialBackdrop2) {
					tutorialBackdrop2.gameObject.active = true;
				}
				// Index 0 is team 1 and index 1 is team 2, matching the team - 1 indexing in
				// updateEnergyGenRates. Zeroing both stops either side from spending during the
				// intro.
				energy[0] = 0;
				energy[1] = 0;
				timeUntilNextTutorialStep = 1f;
			} else if (tutorialStep == 2) {
				hintLabelInGame.text = "Welcome captain!\nLet's go through a few basics...\n(Tap the 'next' button to the right)";

				showNextButton = true;
			} else if (tutorialStep == 3) {
				hintLabelInGame.text = "Drag up and down\nto move your view";

				GameObject.Find("Tut1").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 4) {
				//since it moved, this will be called, after they move the screen down
			} else if (tutorialStep == 5) {
				// Step 4 does nothing in this method; dragging sets timeUntilNextTutorialStep to
				// 0.75 when the player drags back the other way, which leads here.
				hintLabelInGame.text = "The amount of gold you have is\nshown in the lower-left corner. Towns you\nown (shown with blue text) produce gold";

				GameObject.Find("Tut1").SetActiveRecursively(false);

				showNextButton = true;
			} else if (tutorialStep == 6) {
				// Pressed ignores taps for 0.1 after timeSincePause is reset, so the tap on 'next'
				// cannot also launch a ship.
				timeSincePause = 0f;
				energy[0] = 100f;

				hintLabelInGame.text = "With 100 gold you can launch\na ship from your home island\nTap in the water to launch";

				GameObject.Find("Tut2").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 7) {
				GameObject.Find("Tut2").SetActiveRecursively(false);

				timeUntilNextTutorialStep = 1.5f;
			} else if (tutorialStep == 8) {
				hintLabelInGame.text = "Ships will automatically attack\nenemy ships and capture\nenemy towns";
				timeUntilNextTutorialStep = 5f;
			} else if (tutorialStep == 9) {
				// Clears the ships launched during the lesson before the upgrade lesson, then
				// grants exactly the 200 the hint text calls for.
				removeAllShips();
				energy[0] = 200f;
				hintLabelInGame.text = "With 200 gold you can upgrade a\ntown to level 2.  Tap on one of your\ntowns at the bottom of the level";

				GameObject.Find("Tut3").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 10) {
				hintLabelInGame.text = "This level 2 town will\nnow produce more gold";
				GameObject.Find("Tut3").SetActiveRecursively(false);
				showNextButton = true;
			} else if (tutorialStep == 11) {
				// A zero wait, unlike the 1000000f waits for input, so this step passes straight
				// on to step 12.
				timeUntilNextTutorialStep = 0f;
			} else if (tutorialStep == 12) {
				hintLabelInGame.text = "Once you get 500 gold you can\nupgrade a town to level 3"; 
				showNextButton = true;
			} else if (tutorialStep == 13) {
				hintLabelInGame.text = "Scroll up to view the enemy's home island";

				GameObject.Find("Tut4").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 14) {
				hintLabelInGame.text = "This is your enemy's home island\nCapture either of these towns to win";
				GameObject.Find("Tut4").SetActiveRecursively(false);
				showNextButton = true;
			} else if (tutorialStep == 15) {
				hintLabelInGame.text = "The battle is about to begin!";

				showNextButton = true;
			} else if (tutorialStep == 16) {
				timeSincePause = 0f;
				energy[0] = 100;
				hintLabelInGame.text = "Start by launching a ship to capture\nthe neutral town on the island\nin the middle of this map";

				GameObject.Find("Tut5").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 17) {
				hintLabelInGame.text = "The battle begins!";
				GameObject.Find("Tut5").SetActiveRecursively(false);
				timeUntilNextTutorialStep = 2f;
			} else if (tutorialStep == 18) {
				// End of the tutorial. The AI gets a 100 head start, and levelTime and lastAITime
				// restart so the level clock and AI timing begin from here. Setting tutorialStep
				// to 0 also turns off the tutorialStep > 0 checks in dragging.
				energy[0] = 0f;
				energy[1] = 100f;
				hintLabelInGame.text = "";
				tutorialStep = 0;
				levelTime = 0f;
				lastAITime = 0f;
				tutorialBackdrop.gameObject.active = false;
				if (tutorialBackdrop2) {
					tutorialBackdrop2.gameObject.active = false;
				}
				tutorialNextButton.gameObject.SetActiveRecursively(false);
				pauseButton.gameObject.SetActive(true);
				fastForwardButton.gameObject.SetActive(true);
			}

			// Visibility is set on every call, so a step that does not set showNextButton hides a
			// button left over from the step before.
			if (showNextButton) {
				tutorialNextButton.gameObject.SetActiveRecursively(true);
			} else {
				tutorialNextButton.gameObject.SetActiveRecursively(false);
			}

		} else if (whichGame == WhichGame.WarShowdown) {
			// Follows the same 18 steps as blockDefense with wording for soldiers and bases. It
			// also adapts to small screens and shows newUi when it finishes.
			tutorialStep++;

			// Below 420 px of screen height the next button shrinks to 0.8 scale and its anchor
			// moves left by 0.05 of the screen.
			if (Screen.height < 420) {
				tutorialNextButton.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				tutorialNextButton.GetComponent<UIAnchor>().relativeOffset.x = -0.05f;
			}

			bool showNextButton = false;
			timeUntilNextTutorialStep = 1000000f;

			// Below 600 px of screen width the hint label is scaled to 17.
			if (Screen.width < 600) {
				hintLabelInGame.transform.localScale = new Vector3(17, 17, 1);
			}
			if (tutorialStep == 1) {
				pauseButton.gameObject.SetActive(false);
				fastForwardButton.gameObject.SetActive(false);
				tutorialBackdrop.gameObject.active = true;
				if (tutorialBackdrop2) {
					tutorialBackdrop2.gameObject.active = true;
				}
				energy[0] = 0;
				energy[1] = 0;
				timeUntilNextTutorialStep = 1f;
			} else if (tutorialStep == 2) {
				hintLabelInGame.text = "Welcome commander!\nLet's go through a few basics...\n(Tap the 'next' button to the right)";

				showNextButton = true;
			} else if (tutorialStep == 3) {
				hintLabelInGame.text = "Drag up and down\nto move your view";

				GameObject.Find("Tut1").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 4) {
				//since it moved, this will be called, after they move the screen down
			} else if (tutorialStep == 5) {
				hintLabelInGame.text = "Both teams resources and production rates are\nshown in the lower-left corner. Factories/bases you\nown produce resources for you.";

				GameObject.Find("Tut1").SetActiveRecursively(false);

				showNextButton = true;
			} else if (tutorialStep == 6) {
				timeSincePause = 0f;
				energy[0] = 100;

				hintLabelInGame.text = "With 100 resources you can recruit\na soldier from your home base\nTap anywhere ahead of your base to recruit";

				GameObject.Find("Tut2").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 7) {
				hintLabelInGame.text = "During play you can select the type of\nunit you want to recruit using\nthe buttons on the right";
				GameObject.Find("Tut2").SetActiveRecursively(false);

				timeUntilNextTutorialStep = 2.0f;
			} else if (tutorialStep == 8) {
				hintLabelInGame.text = "Units will automatically attack\nenemy units and capture\nenemy structures";
				timeUntilNextTutorialStep = 5f;
			} else if (tutorialStep == 9) {
				removeAllShips();
				energy[0] = 200;
				hintLabelInGame.text = "With 200 gold you can upgrade a\nfactory or base to level 2.  Tap on one of your\nbases at the bottom of the level";

				GameObject.Find("Tut3").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 10) {
				hintLabelInGame.text = "This level 2 base will\nnow produce more resources";
				GameObject.Find("Tut3").SetActiveRecursively(false);
				showNextButton = true;
			} else if (tutorialStep == 11) {
				timeUntilNextTutorialStep = 0f;
			} else if (tutorialStep == 12) {
				hintLabelInGame.text = "Once you get 500 resources you can\nupgrade structures to level 3"; 
				showNextButton = true;
			} else if (tutorialStep == 13) {
				hintLabelInGame.text = "Scroll up to view the enemy's home base";

				GameObject.Find("Tut4").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 14) {
				hintLabelInGame.text = "This is your enemy's home base\nCapture either of these bases to win";
				GameObject.Find("Tut4").SetActiveRecursively(false);
				showNextButton = true;
			} else if (tutorialStep == 15) {
				hintLabelInGame.text = "The battle is about to begin!";

				showNextButton = true;
			} else if (tutorialStep == 16) {
				timeSincePause = 0f;
				energy[0] = 100;
				hintLabelInGame.text = "Start by recruiting a soldier to capture\nthe neutral factory in the\nmiddle of this map";

				GameObject.Find("Tut5").SetActiveRecursively(true);

				timeUntilNextTutorialStep = 1000000f;
			} else if (tutorialStep == 17) {
				hintLabelInGame.text = "The battle begins!";
				GameObject.Find("Tut5").SetActiveRecursively(false);

				timeUntilNextTutorialStep = 2f;
			} else if (tutorialStep == 18) {
				energy[0] = 0f;
				energy[1] = 100f;
				hintLabelInGame.text = "";
				tutorialStep = 0;
				levelTime = 0f;
				lastAITime = 0f;
				tutorialBackdrop.gameObject.active = false;
				if (tutorialBackdrop2) {
					tutorialBackdrop2.gameObject.active = false;
				}
				tutorialNextButton.gameObject.SetActiveRecursively(false);
				pauseButton.gameObject.SetActive(true);
				fastForwardButton.gameObject.SetActive(true);
				// Only the WarShowdown script turns newUi back on at the end.
				newUi.gameObject.SetActive(true);
			}

			if (showNextButton) {
				tutorialNextButton.gameObject.SetActiveRecursively(true);
			} else {
				tutorialNextButton.gameObject.SetActiveRecursively(false);
			}

		}
	}

	/// <summary>
	/// Public entry point for the UI's next button. It takes the same path as a timed or
	/// drag-driven advance.
	/// </summary>
	public void nextTutorialStepButtonPressed() {
		nextTutorialStep();
	}

	void tutorialUpdate() {
	}




	/// <summary>
	/// Does nothing while muted. Beyond 20 units from the camera, volume falls off linearly and
	/// reaches zero at 120 units. For example, at 70 units (100 - 50) / 100 = 0.5, so the volume is
	/// halved. At zero volume, or with no clip, nothing plays and soundsPlayedRolling is not
	/// counted.
	/// </summary>
	public void PlayClipAtPoint(AudioClip ac, Vector3 pos, float vol = 1, bool force=true) {
		if (isMuted == false) {
			//decrease volume with distance from camera - a 20-100 unit falloff gradient
			if (mainCam != null) {
				float camDist = Vector3.Distance(pos, mainCam.transform.position);
				if (camDist > 20) {
					float distFalloffUnits = (100f - (camDist - 20f)) / 100f;
					distFalloffUnits = Mathf.Clamp01(distFalloffUnits);
					vol = Mathf.Lerp(0f, vol, distFalloffUnits);
				}
			}
			if (vol > 0 && ac) {
				//play sound effect
				soundsPlayedRolling++;

				AudioSource.PlayClipAtPoint(ac, pos, vol);
			}
		}
	}

	/// <summary>
	/// Subscribes to the gesture events while enabled. OnDisable removes the same pair, so a
	/// disabled object gets no tap or drag callbacks.
	/// </summary>
	void OnEnable() {
		Gesture.onMouse1UpE += new Gesture.Mouse1UpHandler(Pressed);
		Gesture.onDraggingE += new Gesture.DraggingHandler(dragging);
	}

	void OnDisable() {
		// Removing through a new delegate works because C# delegates compare equal on the same
		// target and method.
		Gesture.onMouse1UpE -= new Gesture.Mouse1UpHandler(Pressed);
		Gesture.onDraggingE -= new Gesture.DraggingHandler(dragging);
	}

	/// <summary>
	/// Rebuilds every team's income from zero on each call. Every entry in GameUnit.mList must be a
	/// GameShip, or the cast throws. Units on team 0, units being captured and units without mCtrl
	/// add nothing.
	/// </summary>
	void updateEnergyGenRates() {
		for (int i = 0; i < maxTeams; i++) {
			energyRate[i] = 0f;
		}

		if (whichGame == WhichGame.PvA) {
			// In PvA, team 1 starts from a flat base rate. Each producing town adds energyGenRate
			// * townGenRate, times 1.5 when goldBuffed; for example, rate 2 with townGenRate 1 and
			// the buff adds 3.
			energyRate[0] = GamePvA.s_GamePvA.initialGoldGen;
			foreach (GameUnit gu in GameUnit.mList) {
				GameShip gs = (GameShip)gu;
				if (gs.energyGenRate > 0 && !gs.beingCaptured && gs.mCtrl != null&& gs.team > 0) {
					if (gs.mCtrl.goldBuffed) {
						energyRate[gs.team - 1] += gs.energyGenRate * 1.5f * GamePvA.s_GamePvA.townGenRate;
					} else {
						energyRate[gs.team - 1] += gs.energyGenRate * GamePvA.s_GamePvA.townGenRate;
					}
				}
				
			}
			float gameTime = levelTime;
			// This overwrites any town income summed for team 2, so in PvA the AI's rate depends
			// only on elapsed levelTime. With an initial rate of 1 and a factor of 0.01, levelTime
			// 100 gives 2.
			energyRate[1] = GamePvA.s_GamePvA.alienInitialGoldRate + gameTime * GamePvA.s_GamePvA.alienGoldRateTimeFactor;

		} else if (whichGame == WhichGame.blockDefense || whichGame == WhichGame.WarShowdown) {
			foreach (GameUnit gu in GameUnit.mList) {
				GameShip gs = (GameShip)gu;
				if (gs.energyGenRate > 0 && !gs.beingCaptured && gs.mCtrl != null && gs.team > 0) {
					if (gs.mCtrl.goldBuffed) {
						energyRate[gs.team - 1] += gs.energyGenRate * 1.5f;
					} else {
						energyRate[gs.team - 1] += gs.energyGenRate;
					}
				}
				
			}
			// Team 2's total is scaled only after all towns are summed, so the factor applies to
			// the whole AI income.
			energyRate[1] *= AIScaleFactor;

		}
	}



	/// <summary>
	/// Starts at zMin and walks team 1's uncaptured spawn points that lie below the tapped z. It
	/// keeps the furthest-forward one plus an offset of 6 in blockDefense or 4 in WarShowdown. For
	/// example, spawn points at z 10 and 30 with a tap at 40 in blockDefense give 36 in either
	/// visiting order. In other modes z stays at zMin.
	/// </summary>
	float findSpawnZForPos(Vector3 pos) {
		float z = zMin;

		foreach (GameUnit gu in GameUnit.mList) {
			GameShip gs = (GameShip) gu;
			if (gs && gs.mCtrl && gs.mCtrl.spawnPoint && gs.team == 1 && !gs.beingCaptured) {
				if (pos.z > gs.transform.position.z)
				{
					if (z < gs.transform.position.z)
					{
						if (whichGame == WhichGame.blockDefense) {
							z = gs.transform.position.z + 6;
						} else if (whichGame == WhichGame.WarShowdown) {
							z = gs.transform.position.z + 4;
						}
					}
				}
			}
		}
		return z;
	}

	/// <summary>
	/// The AI side sits toward zMax, so its front line is the lowest team 2 spawn point minus 6. A
	/// non-null spawnHint skips spawn points whose front line is at or behind the hint, which
	/// leaves z unchanged.
	/// </summary>
	float findSpawnZForAI(GameObject spawnHint) {
		targetBehindFronLineAI = null;

		float z = zMax;	//should be yellow islands back wall

		//this checks for bases specifically
		foreach (GameUnit gu in GameUnit.mList) {
			GameShip gs = (GameShip) gu;
			if (gs && gs.mCtrl && gs.mCtrl.spawnPoint && gs.team == 2 && !gs.beingCaptured) {
				if (z > gs.transform.position.z - 6) {
					if (spawnHint != null) {
						if (spawnHint.transform.position.z >= gs.transform.position.z - 6) {
							continue;//dont change the z value, because we're being called to just maybe change the x value
						}
					}

					z = gs.transform.position.z - 6;
				}
			}
		}

		//this is cost and target unit type agnostic, it just checks all units
		int unitsBehindFrontLine = 0;
		// Counts non-AI units more than 10 past the front line. A building counts twice and always
		// becomes targetBehindFronLineAI, so one building alone reaches the limit. One moving unit
		// counts 1, which keeps z and records that unit as the target.
		foreach (GameUnit gu in GameUnit.mList) {
			GameShip gs = (GameShip) gu;
			if (gs.team != 2) {
				if (gs.transform.position.z > z + 10) {
					unitsBehindFrontLine++;
					if (targetBehindFronLineAI == null) {
						targetBehindFronLineAI = gs;
					}
					if (gs.mCtrl.unitType == "building") {
						unitsBehindFrontLine++;
						targetBehindFronLineAI = gs;//force target the buildings
					}
				}
			}
		}
		// The result is zMax here, so the caller's spawn position falls back to the AI's back
		// line.
		if (unitsBehindFrontLine > 1) {
			//ships are behind the line, just wait for them to die before we put another unit out there
			z = zMax;
		}

		return z;
	}


	/// <summary>
	/// WarShowdown version of findSpawnZForAI. It first picks a single aiTarget, then moves the
	/// front line forward only when that target lies behind an AI spawn point.
	/// </summary>
	float findSpawnZForAIWarSD(GameObject spawnHint) {
		targetBehindFronLineAI = null;

		float z = zMax;	//should be yellow islands back wall

		//this is cost and target unit type agnostic, it just checks all units
		int unitsBehindFrontLine = 0;
		GameShip potentialTarget = null;
		float potentialTargetZ = -10;
		foreach (GameUnit gu in GameUnit.mList) {
			GameShip gs = (GameShip) gu;
			if (gs.team != 2) {
				// Only when the "newDifficulty" pref is above 2 (default 3). At lower settings no
				// target is picked, aiTarget becomes null, and the spawn-point loop below never
				// moves z off zMax.
				if (PlayerPrefs.GetInt("newDifficulty",3) > 2) {//medium+ difficulty
					//we are going to pick only one thing out there to target
				
					//first, bases to get that gold
					if (gs.mCtrl.rewardForCapture > 0) {
						// Each category check replaces the pick only on a strictly larger z, so
						// the final choice is the highest-z unit overall. A unit below z -10 is
						// never chosen, except a cannon through its bonus.
						if (gs.transform.position.z > potentialTargetZ) {
							potentialTarget = gs;
							potentialTargetZ = gs.transform.position.z;
						}
					}
					//next, anything that generates gold
					if (gs.mCtrl.baseEnergyGenRate > 0) {
						if (gs.transform.position.z > potentialTargetZ) {
							potentialTarget = gs;
							potentialTargetZ = gs.transform.position.z;
						}
					}
				
					//next, anyone who can spawn units
					if (gs.mCtrl.spawnPoint) {
						if (gs.transform.position.z > potentialTargetZ) {
							potentialTarget = gs;
							potentialTargetZ = gs.transform.position.z;
						}
					}
				
					//next, a long range stationary cannon
					if (gs.mCtrl.maxFireRange > 35 && !gs.mCtrl.canMove) {
						// Stationary units with a range over 35 get a bonus of 50 to their z, so
						// such a cannon is usually chosen over other units.
						if (gs.transform.position.z + 50 > potentialTargetZ) {
							potentialTarget = gs;
							potentialTargetZ = gs.transform.position.z + 50;
						}
					}
				
					//next, moving units
					if (gs.mCtrl.canMove) {
						if (gs.transform.position.z > potentialTargetZ) {
							potentialTarget = gs;
							potentialTargetZ = gs.transform.position.z;
						}
					}
				}
			}
		}
		if (potentialTarget != null) {
			aiTarget = potentialTarget.mCtrl;	//this now is a variable used in assist mode - and in spawning creatures generally to pick a lane
		} else {
			aiTarget = null;
		}

		foreach (GameUnit gu in GameUnit.mList) {
			GameShip gs = (GameShip) gu;
			if (gs && gs.mCtrl && gs.mCtrl.spawnPoint && gs.team == 2 && !gs.beingCaptured) {
				if (z > gs.transform.position.z - 6) {
					if (spawnHint != null) {
						if (spawnHint.transform.position.z >= gs.transform.position.z - 6) {
							continue;//dont change the z value, because we're being called to just maybe change the x value
						}
					}
					if (aiTarget) {
						// The front line moves forward only if the target is less than 6 ahead of
						// this spawn point.
						if (aiTarget.transform.position.z < gs.transform.position.z + 6) {//only if there are targets behind the enemy
							z = gs.transform.position.z - 6;
						}
					}
				}
			}
		}

		// counted against the front line that the spawn points set
		foreach (GameUnit gu in GameUnit.mList) {
			// Same count as in findSpawnZForAI, but measured against the z chosen above, which may
			// still be zMax.
			GameShip gs = (GameShip) gu;
			if (gs.team != 2) {
				if (gs.transform.position.z > z + 10) {
					unitsBehindFrontLine++;
					if (targetBehindFronLineAI == null) {
						targetBehindFronLineAI = gs;
					}
					if (gs.mCtrl.unitType == "building") {
						unitsBehindFrontLine++;
						targetBehindFronLineAI = gs;//force target the buildings
					}
				}
			}
		}

		if (unitsBehindFrontLine > 1) {
			//ships are behind the line, just wait for them to die before we put another unit out there
			z = zMax;
		}

		return z;
	}

	/// <summary>
	/// Gesture tap handler; forwards only the screen position.
	/// </summary>
	void Pressed(Tap tap) {
		Pressed(tap.pos);
	}

	void Pressed(Vector2 pos) {

		// The checks run in order: 0.1 since the last tap, then 0.1 since unpausing. Only a tap
		// that passes both resets timeSinceTap.
		if (timeSinceTap < 0.1f) {
			return;
		}
		if (timeSincePause < 0.1) {
			return;
		}
		if (timeSincePause < 0.1) {//rejects any taps right after releasing the pause key
			return;
		}

		timeSinceTap = 0f;

		// A release that ends a drag is used up here and clears both drag flags, so panning never
		// spawns.
		if (dragStarted) {
			dragStarted = false;
			cancelTap = false;
			return;
		}
		if (inSettingsPanel) {
			// In the settings panel, taps that alternate between the left and right 100 px edges
			// build a sequence. Any other tap resets it. After more than 20 alternations the
			// "debugMode" pref flips and the level reloads.
			if (pos.x < 100 && lastTapSeq == 0) {
				lastTapSeq = 1;
				tapSeqLen++;
			} else if (pos.x > Screen.width - 100 && lastTapSeq == 1) {
				lastTapSeq = 0;
				tapSeqLen++;
			} else {
				tapSeqLen = 0;
			}

			if (tapSeqLen > 20) {
				if (PlayerPrefs.GetInt("debugMode", 0) == 1) {
					PlayerPrefs.SetInt("debugMode", 0);
				} else {
					PlayerPrefs.SetInt("debugMode", 1);
				}
				reloadLevel();
			}

			// The same pattern between the bottom and top 100 px flips the "forceNonTrial" pref.
			if (pos.y < 100 && lastTapSeq2 == 0) {
				lastTapSeq2 = 1;
				tapSeqLen2++;
			} else if (pos.y > Screen.height - 100 && lastTapSeq2 == 1) {
				lastTapSeq2 = 0;
				tapSeqLen2++;
			} else {
				tapSeqLen2 = 0;
			}
			
			if (tapSeqLen2 > 20) {
				if (PlayerPrefs.GetInt("forceNonTrial", 0) == 1) {
					PlayerPrefs.SetInt("forceNonTrial", 0);
				} else {
				PlayerPrefs.SetInt("forceNonTrial", 1);
				}
				reloadLevel();
			}


		}

		// Only levelType 1 goes on to spawn or select, and taps are ignored while the time scale
		// is almost zero.
		if (conf.levelType != 1) return;
		if (Time.timeScale < 0.05f) {
			return;
		}

		dragStarted = false;

		if (cancelTap) {
			cancelTap = false;
			return;
		}

		// Stops taps less than 0.2 after the last spawn before the raycast, so rapid tapping never
		// reaches a spawn.
		if (timeSinceSpawn1 < 0.2) return;	//moved this up here because its annoying when you click too fast and it plays that sound over and over

		float spawnX = 0f;

		//find where to put it on the horizontal axis:
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(pos);
		Debug.DrawLine(ray.origin, ray.origin + ray.direction * 10f + Vector3.right * 0.5f, Color.red, 2, false);

		if (Physics.Raycast(ray, out hit)) {		
			// Looks for a GameShip on the hit collider, then on its root, then on its direct
			// parent, so a tap on a child part still finds the unit.
			GameShip target = hit.collider.gameObject.GetComponent<GameShip>();
			if (!target) {
				target = hit.collider.transform.root.gameObject.GetComponent<GameShip>();
			}
			if (!target && hit.collider.transform.parent) {
				target = hit.collider.transform.parent.gameObject.GetComponent<GameShip>();//this is probably some sort of turret node - and we want the one tap to pick that node up
			}
			if (target && target.enabled)
			{

				target.gameObject.SendMessage("tapped");
				if (whichGame == WhichGame.WarShowdown) {
					unitTapped(target.mCtrl);
				}
			} else {
				// A surface counts as ground when its name contains "Plane", "Ground" or "Launch".
				// In PvA any collider counts.
				int i = hit.collider.gameObject.name.IndexOf("Plane");

				//blockdefense test collider replacement
				if (i == -1) {
					i = hit.collider.gameObject.name.IndexOf("Ground");
				}
				if (i == -1) {
					i = hit.collider.gameObject.name.IndexOf("Launch");//needed for Block Assault
				}

				if (i >= 0 || whichGame == WhichGame.PvA) {
					spawnX = Mathf.Clamp(hit.point.x, xMin, xMax);

					// With units selected in WarShowdown, the tap becomes a move order instead of
					// a spawn.
					if (whichGame == WhichGame.WarShowdown && selectedUnits.Count > 0) {
						sendSelectedUnitsTo(hit.point);
						return;
					}

					float spawnZ = findSpawnZForPos(hit.point);
					// PvA uses the tapped z itself, clamped to the level and snapped to a 5-unit
					// grid, instead of the spawn-point rule.
					if (whichGame == WhichGame.PvA) {
						spawnZ = Mathf.Clamp(hit.point.z, zMin, zMax);
						spawnX = roundToMultiple(spawnX, 5);
						spawnZ = roundToMultiple(spawnZ, 5);
					}

					// Uses the raw hit x rather than the clamped spawnX, so taps more than 2 left
					// of xMin are dropped.
					if (hit.point.x < xMin - 2) return;
					if (whichGame == WhichGame.PvA && pos.y < 100) {//prevents clicks in the bottomleft corner
						return;
					}

					spawnShip(new Vector3(spawnX, -4f, spawnZ));

				}
			}
		}

	}

	/// <summary>
	/// Rounds to the nearest multiple by shifting half a step toward zero and then taking the
	/// ceiling or floor. For mult 5: 7.4 gives 5, 7.6 gives 10, -8 gives -10, and anything within
	/// ±2.5 gives 0. The exact tie 7.5 goes to 5.
	/// </summary>
	float roundToMultiple(float n, float mult) {
		if (n > mult * 0.5f) {
			n -= mult * 0.5f;
			return Mathf.Ceil(n / mult) * mult;//ceiling
		}
		if (n < -mult * 0.5f) {
			n += mult * 0.5f;
			return Mathf.Floor(n / mult) * mult;//floor
		}
		return 0f;
	}

	void updateSelectLine() {
		// Five screen-space corners, the last repeating the first, so the rectangle closes from
		// the drag start to the current drag point.
		Vector2[] selectBox = new Vector2[5];
		selectBox[0] = dragStartPos2d;
		selectBox[1] = new Vector2(dragEndPos2d.x, dragStartPos2d.y);
		selectBox[2] = dragEndPos2d;
		selectBox[3] = new Vector2(dragStartPos2d.x, dragEndPos2d.y);
		selectBox[4] = dragStartPos2d;

		// The line is created only when it is missing. Later calls reuse it and replace its
		// points.
		if (selectLine == null) {
			//create a new one!  The other one died...
			selectLine = VectorLine.SetLine(Color.white, selectBox);
		}
		selectLine.lineWidth = 5.0f;
		selectLine.points2 = selectBox;
		selectLine.active = true;
		selectLine.Draw();
	}

	/// <summary>
	/// WarShowdown records the start point once per drag; Pressed clears dragStarted, which makes
	/// the next drag start over. Distance adds up on every drag event in all modes.
	/// </summary>
	void dragging(DragInfo dragInfo) {
		if (whichGame == WhichGame.WarShowdown) {	//area select
			if (!dragStarted) {
				dragStarted = true;
				totalDragDist = 0f;
				dragStartPos2d = dragInfo.pos;
			}
			dragEndPos2d = dragInfo.pos;
		}
		
		totalDragDist += dragInfo.delta.magnitude;

		if (!mainCam) {
			return;
		}

		if (conf.levelType == 0) {
			//no spawn buttons
			return;
		}

		// Right mouse button drags in WarShowdown draw the selection box and do not pan.
		if (useMouseInput && whichGame == WhichGame.WarShowdown && Input.GetMouseButton(1)) {
		
			updateSelectLine();
		} else {
			// After 40 px of total drag, cancelTap makes the next release a non-tap.
			if (totalDragDist > 40) {
				cancelTap = true;
			}

			// The camera moves against the finger. The factor 1080 / Screen.height keeps world
			// movement the same for a given share of the screen; at 540 px height, 10 px moves 2
			// units.
			float nextPosZ = (mainCam.transform.position.z - dragInfo.delta.y * 0.1f * (1080f/Screen.height));
			float nextPosX = (mainCam.transform.position.x - dragInfo.delta.x * 0.1f * (1080f/Screen.height));

			mainCam.transform.position = new Vector3(nextPosX, mainCam.transform.position.y, nextPosZ);

			clampCamPos();

			// Drag-driven tutorial steps. Step 3 advances on a downward delta, step 4 schedules
			// the next step on an upward delta, and step 13 advances once the camera comes within
			// 18 of zMax.
			if (tutorialStep > 0) {
				if (tutorialStep == 3 && dragInfo.delta.y < 0) {
					nextTutorialStep();
				} else if (tutorialStep == 4 && dragInfo.delta.y > 0) {
					timeUntilNextTutorialStep = 0.75f;
				} else if (tutorialStep == 13 && nextPosZ > zMax - 18) {
					nextTutorialStep();
				}
			}

			camMovedFramesAgo = 0;
		}
	}

	/// <summary>
	/// Counts units of type "ship" on the given team, skipping null entries, destroyed transforms
	/// and units whose health.x is at or below zero.
	/// </summary>
	int numShipsOnTeam(int team) {
		int shipsOnTeam = 0;
		foreach (GameUnit gu in GameUnit.mList) {
			if (gu == null || gu.transform == null || gu.health.x <= 0) {
				continue;
			}
			GameShip gs = (GameShip)gu;

			if (gs == null || gs.mCtrl == null || gs.mCtrl.unitType == null || gs.mCtrl.unitType != "ship" ) continue;

			if (gs.team != team) continue;
			shipsOnTeam++;
		}
		return shipsOnTeam;
	}

	/// <summary>
	/// Only blockDefense, PvA and WarShowdown are branched on in this file. blockDefense is pinned
	/// to 0 and the others follow in order.
	/// </summary>
	public enum WhichGame {
		blockDefense = 0,
		PvA,
		WarShowdown,
		ShipBattles,
		GameOfWar,
		Tutorial,
		PvP
	}

	// indexes themeParents and themeMaterials
	public enum LevelTheme { grass, desert, snow, rock }

	public enum BackButtonAction { exitToMainMenu, goToMainMenu, goToWorldSelect, quit, pause, unpause, goToHelpMain, hideHelp }

	public enum BuildForStore { kiwi, google, amazon, samsung }

}
