/*
 * Builds a random skirmish map and holds some game-flow and camera helpers for GameScript.
 * makeRandLevelWarSD takes a seed from PlayerPrefs and picks the map width (xRange) and depth
 * (zMax) from the menu size string or the level prefix. It then scatters the objects listed on the
 * "_rand" ObjectList, using isTooCloseToFeature to reject crowded spots and sending objects it
 * won't place off the map. loadSceneLoader may show a feedback or share prompt instead of loading
 * the scene loader. The zoom methods step the camera along its forward axis and clamp it with
 * clampCamPos, and Update wraps UpdateSafe so exceptions are printed rather than thrown.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.Rendering;

public partial class GameScript : MonoBehaviour
{
	//__________________________________________________________________________________________________
	//random level generation
	void makeRandLevelWarSD() {
		int ran;

		
		//setup random seed. RandLevel1 sets this in one-time cutscene
		if (PlayerPrefs.GetInt ("useRandSeed") != 0) {
			ran = PlayerPrefs.GetInt ("useRandSeed");
			PlayerPrefs.SetInt ("useRandSeed", 0);
		} else if (PlayerPrefs.GetInt ("levelNum") > 0) {
			// Campaign levels seed with their level number, so the same level always gets the same
			// layout, and the menu size string is cleared so it is ignored below.
			ran = PlayerPrefs.GetInt ("levelNum");
			PlayerPrefs.SetString ("skirmishSizeString","");			
		} else {
			// Mixes elapsed time with the previous seed so that repeated skirmishes differ.
			ran = (int)(Time.realtimeSinceStartup * 100) + PlayerPrefs.GetInt ("lastRandSeed");
		}
		
		if (ran == 0) {
			ran = 1;
		}
		// Stored so the next time-based seed can build on it.
		PlayerPrefs.SetInt ("lastRandSeed", ran);
		
		Random.seed = ran;
		
		// Zero means "not chosen yet": the endless branch below fills only dimensions that are
		// still zero.
		conf.xRange = 0;
		conf.zMax = 0;
		
		//custom skirmish size set in mainMenu
		if (PlayerPrefs.GetString ("skirmishSizeString") != "") {
			// "random" sets nothing, so both values stay 0 and are picked randomly below.
			if ( PlayerPrefs.GetString ("skirmishSizeString") == "random") {
			}
			if ( PlayerPrefs.GetString ("skirmishSizeString") == "small") {
				conf.xRange = 20;
				conf.zMax = 70;
			}
            if (PlayerPrefs.GetString("skirmishSizeString") == "wide")
            {
                conf.xRange = 55;
                conf.zMax = 70;
            }
            if (PlayerPrefs.GetString("skirmishSizeString") == "narrow")
            {
                conf.xRange = 20;
                conf.zMax = 210;
            }
            if (PlayerPrefs.GetString("skirmishSizeString") == "medium")
            {
                conf.xRange = 55;
                conf.zMax = 140;
            }
            if (PlayerPrefs.GetString("skirmishSizeString") == "large")
            {
                conf.xRange = 55;
                conf.zMax = 210;
            }
		}
		// Biased toward small maps: 70% width 20. A width of 55 always has depth 70, and a width
		// of 20 has depth 70 in 60% of cases, otherwise 140.
		if (levelPrefix == "wsdrandA") {
			ran = PlayerPrefs.GetInt ("levelNum", 1) + 1000;	
			//get biased random range and depth
			if (Random.Range (0f, 1f) < 0.7f) {
				conf.xRange = 20f;
			} else {
				conf.xRange = 55f;
			}
			if (conf.xRange == 55f) {
				conf.zMax = 70;
			} else {
				float r=Random.Range(0f,1f);
				if (r<0.6f) { 
					conf.zMax=70;
				} else {
					conf.zMax=140;
				} 
			}
		} else if (levelPrefix == "wsdrandB") {
			// Biased toward large maps: 80% width 55 with depth 140 (40%) or 210 (60%). A width of
			// 20 always has depth 210.
			ran = PlayerPrefs.GetInt ("levelNum", 1) + 2000;
			if (Random.Range (0f, 1f) < 0.2f) {
				conf.xRange = 20f;
			} else {
				conf.xRange = 55f;
			}
			if (conf.xRange == 20f) {
				conf.zMax = 210;
			} else {
				float r=Random.Range(0f,1f);
				if (r<0.4f) { 
					conf.zMax=140;
				} else {
					conf.zMax=210;
				} 
			}
		} else {
			//random levelNum generation for endless mode.
			if (conf.xRange == 0) {
				if (Random.Range (0f, 1f) < 0.5f) {
					conf.xRange = 20f;
				} else {
					conf.xRange = 55f;
				}
			}
			if (conf.zMax == 0) {
				//3/0.34f.zMax = 70 / 0.67f:140 / 1: 210
				float r=Random.Range(0f,1f);
				if (r<0.34f) { 
					conf.zMax=70;
				} else if (r<0.67f ){
					conf.zMax=140;
				} else {
					conf.zMax=210;
				} 
			}
		}

		// generation from objectList
		randLevelParent.gameObject.SetActive (true);
		// Without a "_rand" object there is nothing to place, and generation stops after showing
		// the parent.
		if (!GameObject.Find ("_rand")) {
			return;
		}
		//proc gen.
        ObjectList objScript = GameObject.Find("_rand").GetComponent<ObjectList>();

        float chanceEnemyShipyard=0.33f;
		// The widest and deepest map doubles the chance to 0.66.
		if (conf.zMax==210 && conf.xRange==55) {
			chanceEnemyShipyard=0.66f;
		}
		// When this is false, each visited object has a 33% chance of being taken out of play.
		bool isBigXRangeOrDepth=(Random.Range(0f,1f)<chanceEnemyShipyard); //else small chance for big
		// In 40% of maps, every unit whose maxFireRange exceeds 25 is taken out of play.
		bool bigUnitWithNoBase=(Random.Range(0f,1f)<0.4f);
		if (objScript == null) {
			return;
		}
		//move shipyards
		foreach ( Transform yard in objScript.shipyards ) {
			if (!yard) {
				continue;
			}
			// Keeps 8 units from each side: with xRange 20 this gives x in [-12, 12], and with 55
			// it gives [-47, 47].
			float xPos = (Random.Range (0, conf.xRange*2 - 16)) - conf.xRange + 8;//0 center: -21,17
			float zPos = (Random.Range (yard.position.z - 15, yard.position.z + 15));
			yard.position = new Vector3(xPos,yard.position.y,zPos);
		}

		//move every obj random:
		int nextTeamForOccupied=1;
		Transform[] ttl = objScript.objs;
		int c=0; int a=0;
		ShipController newScriptForBigUnit;
		// One flag per object index, so objs must hold at most 100 entries.
		bool[] shuffledIdx=new bool[100];
		for (int i=0;i<100;i++) {
			shuffledIdx[i]=false;
		}

		// c counts draws in a row that made no progress (an already visited index, a null entry or
		// a failed placement). Removing or placing an object resets it, so the loop ends after 50
		// such draws.
		while (c< 50 ) {
			a=Random.Range (0, ttl.Length);
			newScriptForBigUnit=ttl[a].GetComponent<ShipController>();
			if (shuffledIdx[a]) {
				c++;
				continue;
			}
			shuffledIdx[a]=true;
			Transform thisT = ttl[a];
			if (!thisT) {
				c++;
				continue;
			}
			// Taken out of play by moving it to x 1000, resetting its level, asking it to destroy
			// itself and deactivating it.
			if ( (!isBigXRangeOrDepth && Random.Range(0f,1f) < 0.33f) || 
			     (bigUnitWithNoBase && newScriptForBigUnit!=null && newScriptForBigUnit.maxFireRange>25f) ) {
				//out of game
				thisT.position=new Vector3(1000f, thisT.position.y, 0f);
				thisT.gameObject.BroadcastMessage("setLevel",1,SendMessageOptions.DontRequireReceiver);
				thisT.gameObject.BroadcastMessage("destroyMe",SendMessageOptions.DontRequireReceiver); 
				thisT.gameObject.SetActive(false); //these out of game.   
				c=0; 
			} else {
				float xl;float zl;
				int tryc=0;
				do {
					// One time in five the object is put 4 units inside or outside the side edge,
					// for example x 16 or 24 when xRange is 20.
					if (Random.Range(0f,1f)<0.2f) {
						if (Random.Range(0f,1f)<0.5f) {
							xl=conf.xRange-4;
						} else {
							xl=conf.xRange+4;
						}
					} else {
						xl = (Random.Range (0, conf.xRange*2 - 16)) - conf.xRange + 8;//0 center: -21,17
					}
					// z runs from 12 to zMax - 16, for example [12, 54] on a depth of 70.
					zl = Random.Range (12f, conf.zMax - 16);
					// Retries up to 20 times while the spot is too close to a feature or within 16
					// units in z of either shipyard, so shipyards needs at least two entries.
					tryc++;
				} while (tryc<20 && (isTooCloseToFeature(new Vector3(xl,0f, zl), objScript) ||
				       			( Mathf.Abs(zl - objScript.shipyards[0].position.z)<16f && Mathf.Abs(zl - objScript.shipyards[0].position.z)>1f ) ||
				       			( Mathf.Abs(zl - objScript.shipyards[1].position.z)<16f && Mathf.Abs(zl - objScript.shipyards[1].position.z)>1f ) ) );
				// After 20 failed tries the object is removed like the ones above, but this counts
				// as no progress.
				if (tryc==20) {
					//on second thought, keep it away from trouble   
					thisT.position=new Vector3(1000f, thisT.position.y, 0f);
					thisT.gameObject.BroadcastMessage("setLevel",1,SendMessageOptions.DontRequireReceiver);
					thisT.gameObject.BroadcastMessage("destroyMe",SendMessageOptions.DontRequireReceiver); 
					thisT.gameObject.SetActive(false); //these out of game.   
					c++; 
				} else {
					thisT.position=new Vector3(xl, thisT.position.y, zl);
					// Teams are given only on pre-captured setups or even campaign level numbers.
					if (PlayerPrefs.GetInt ("preCaptured") == 1 || (PlayerPrefs.GetInt ("levelNum") > 0 && PlayerPrefs.GetInt ("levelNum")%2 == 0) ) {
						int team=0;
						if (whichGame== WhichGame.Tutorial) {
							if (Random.Range(0f,1f)<0.5f) {
								team=1;
							}
							else {
								team=2;
							}
						}
						else {
							team=nextTeamForOccupied;
							// The team switches only after an object whose rewardForCapture is 0.
							// Other objects share the current team.
							if (newScriptForBigUnit!=null && newScriptForBigUnit.rewardForCapture==0f) {
								//leave base decoys
								if (nextTeamForOccupied==1) {
									nextTeamForOccupied=2;
								}
								else {
									nextTeamForOccupied=1;
								}
							}
						}
						thisT.gameObject.BroadcastMessage("setTeam",team,SendMessageOptions.DontRequireReceiver); //make some war
					}
					thisT.gameObject.BroadcastMessage("setLevel",1,SendMessageOptions.DontRequireReceiver); //reset level. surprised this is needed, but yes
					c=0;
				}
			}
		}
		// Depth 70 destroys both shipyards, depth 140 destroys only the second, and depth 210
		// keeps both.
		if (conf.zMax < 150) {
			objScript.shipyards[1].gameObject.BroadcastMessage("destroyMe",SendMessageOptions.DontRequireReceiver);
		}
		if (conf.zMax < 100) {
			objScript.shipyards[0].gameObject.BroadcastMessage("destroyMe",SendMessageOptions.DontRequireReceiver); 
		}
	}

	/// <summary>
	/// Returns true when pos is within 10 units of an object with a ShipController or within 20
	/// units of any other object, in both objs and shipyards. The object being placed is checked at
	/// its current position too.
	/// </summary>
	bool isTooCloseToFeature(Vector3 pos, ObjectList objectList) {
		foreach (Transform item in objectList.objs) {
			float d=Vector3.Distance(item.position,pos);
			ShipController ctrl=item.GetComponent<ShipController>();
			if (ctrl) {
				if (d < 10f) {
					return  true;
				}
			} else if (d < 20f) {
				return  true;
			}
		}
		foreach (Transform item in objectList.shipyards) {
			float d=Vector3.Distance(item.position,pos);
			ShipController ctrl=item.GetComponent<ShipController>();
			if (ctrl) {
				if (d < 10f) {
					return  true;
				}
			} else if (d < 20f) {
				return  true;
			}
		}
		return false;
		
	}
	
	float distToClosestShipController(Vector3 pos) {
		// Returns this value when the unit list is empty.
		float closest = 1000000;
		foreach (GameUnit one in GameUnit.mList) {
			GameShip item=(GameShip)one;
            if (item != null)
            {
                float d = Vector3.Distance(item.transform.position, pos);
                if (d < closest)
                {
                    closest = d;
                }
            }
		}
		return closest;
		
	}
	
	public void loadSceneLoader() {
		if (PlayerPrefs.HasKey ("feedback") == false) {
			// The counter is read before it is increased, so the feedback prompt can appear on a
			// won non-menu level from the sixth call onward, until a "feedback" key exists.
			int levelPrompt=PlayerPrefs.GetInt("levelSinceFeedbackPrompt");
			PlayerPrefs.SetInt("levelSinceFeedbackPrompt", levelPrompt+1);
			if (teamWon == 1 && levelPrompt > 4 && levelPrefix != "MainMenu") {
				panelFeedback.GetComponent<PanelFeedback>().promptForFeedback();
				// Showing the prompt skips the scene load in this call.
				return;
			}
		}
		if (sharingEnabled) {
			if (PlayerPrefs.HasKey ("shared") == false) {
				// Reached only if the feedback prompt did not return. The share prompt works the
				// same way but needs an old count above 6.
				int levelPrompt=PlayerPrefs.GetInt("levelSinceSharedPrompt",0);
				PlayerPrefs.SetInt("levelSinceSharedPrompt", levelPrompt+1);
				if (teamWon == 1 && levelPrompt > 6 && levelPrefix != "MainMenu") {
					panelFeedback.GetComponent<PanelFeedback>().promptToShare();
					return;
				}
			}
		}
		Application.LoadLevelAdditive ("SceneLoader");
	}


	//----------------------
	public void clampCamPos() {
		Vector3 pos = mainCam.transform.position;
		// zoom stays within [-30, 0], so both z bounds move down by up to 18 as the view zooms
		// out. For example, zoom -30 subtracts 18.
		pos.z = Mathf.Clamp (pos.z, zMin-15f-0.5f+zoom*0.6f, zMax-15+zoom*0.6f);
		pos.x = Mathf.Clamp (pos.x, xMin+5, xMax-5);
		mainCam.transform.position = pos;
	}
	
	public void zoomInButtonPressed() {
		zoomIn();
		cancelTap=true;
	}
	public void zoomIn() {
		// zoom changes even when the camera is already below the height limit and does not move.
		zoom += 10;
		zoom = Mathf.Clamp (zoom, -30, 0);
		if (mainCam) {
			if (mainCam.transform.position.y > 15) {
				Vector3 vec = mainCam.transform.position;
				vec += mainCam.transform.forward*10;
				mainCam.transform.position = vec;
				clampCamPos();
			}
		}
	}
	public void zoomOutButtonPressed() {
		zoomOut();
		cancelTap=true;
	}
	
	public void zoomOut() {
		// Mirrors zoomIn: it moves back by 10 only while the camera is below height 40.
		zoom -= 10;	
		zoom = Mathf.Clamp (zoom, -30, 0);
		if (mainCam) {
			if (mainCam.transform.position.y < 40) {
				Vector3 vec = mainCam.transform.position;
				vec -= mainCam.transform.forward*10;
				mainCam.transform.position = vec;
				clampCamPos();
			}
		}
		
	}
	//----------------------
	private void updateAiTarget() {
		// Runs only when newDifficulty is 3 or more. A missing key counts as 3.
		if (PlayerPrefs.GetInt ("newDifficulty", 3) < 3) { //3 is easy
			return;
		}
		if (aiTarget == null) {
			return;
		}
        try
        {
            foreach (GameUnit item in GameUnit.mList)
            {
                GameShip ship=(GameShip)item;
                // Every movable ship not on team 1 that is within 25 units of aiTarget is sent to
                // target it.
                if (ship.mCtrl.canMove == false || ship.team == 1)
                {
                    continue;
                }
                if ((ship.transform.position - aiTarget.transform.position).magnitude < 25f)
                {
                    ship.mCtrl.setTargetUnit(aiTarget);
                }
            }
        }
        catch { };
		
	}
	
	void Update ()
	{
		// An exception is printed, and the next frame runs UpdateSafe again.
		try {
			UpdateSafe();
		}
		catch ( System.Exception e) {
			print ("exception in GameScript Update: "+e.Message);
		}
	}
}
