/*
 * Spawns units for both sides across three game modes (PvA, WarShowdown, ShipBattles), runs the
 * enemy AI's spawn decisions, lays out PvA towns, and fires a tweened big cannonball. The player
 * side is team 1 and pays from energy[0], and timeSinceSpawn1 is reset when it spawns. The AI side
 * is team 2 and pays from energy[1], and timeSinceSpawn2 is reset. runAI picks an x/z for the AI
 * and hands it to spawnShip2, or to spawnShipEnemyPvA in PvA; both of those make their own
 * affordability and unit-cap checks. numAiShipsLaunched is shared between runAI, which reads it to
 * choose the first spawn points, and the AI spawners, which increment it.
 */
using UnityEngine;

public partial class GameScript : MonoBehaviour {

    /// <summary>
    /// Player spawn at pos. The tutorial checks run before the unit cap and the mode branches, so a
    /// tap at step 6 or 16 advances the tutorial even when nothing is then spawned; at step 9
    /// nothing spawns at all.
    /// </summary>
    private void spawnShip(Vector3 pos) {
        if(tutorialStep == 6){
            nextTutorialStep();
        }
		if(tutorialStep == 16){
            nextTutorialStep();
        }
        if(tutorialStep == 9){ //make them buy hero!
            return;
        }
        // The comparison is strictly greater, so a team holding exactly maxShipsPerTeam units may
        // still add one: with a max of 10 and 10 units on the field the spawn goes ahead and the
        // count becomes 11.
        if(numShipsOnTeam(1) > maxShipsPerTeam){
			if(whichGame == WhichGame.ShipBattles){
				showNotification("Max Ships");
			}else{
				showNotification("Max Units");
			}
			return;
		}
        
		Transform unit;

        // In PvA each type checks its own price before instantiating, and energy is deducted only
        // after a unit was actually created; an unrecognised type leaves unit null and costs
        // nothing.
        if (whichGame == WhichGame.PvA) {
            if (activeUnitType == "attack"){ return; }
            
            float thisUnitCost = 0;
            // The position check can destroy a unit and add 50 to energy[0] as a side effect, and
            // that happens before the per-type cost check, so the refund stands even if the spawn
            // then returns for lack of energy.
            if (canSpawnAtPosPvA(pos)) {
                if (activeUnitType == "pirate1") {
					if (energy[0] < 100) { return; }
                    thisUnitCost = 100;
                    unit = (Transform)Instantiate(ShipPrefab1);
                    unit.rotation = Quaternion.Euler(0, 90, 0);
                    unit.gameObject.GetComponent<ShipController>().setCannonType(Cannon.CannonTypeAiming.veryNarrowCannonball, Cannon.CannonTypeVisual.cannonball);
                } else if (activeUnitType == "pirate2") {
					if (energy[0] < 100) { return; }
                    thisUnitCost = 100;
                    unit = (Transform)Instantiate(ShipPrefab1);
                    unit.rotation = Quaternion.Euler(0, 0, 0);
                    unit.gameObject.GetComponent<ShipController>().setCannonType(Cannon.CannonTypeAiming.narrowCannonball, Cannon.CannonTypeVisual.cannonball);
                } else if (activeUnitType == "town") {
					if (energy[0] < 100) { return; }
                    thisUnitCost = 100;
                    unit = (Transform)Instantiate(GamePvA.s_GamePvA.goldGen);
                    unit.rotation = Quaternion.Euler(0, 0, 0);
                    // Towns and rocks are forced to ground height y = 0, while the pirate ships
                    // keep the y passed in.
                    pos.y = 0;
                } else if (activeUnitType == "rock") {
					if (energy[0] < 40) { return; }
                    thisUnitCost = 40;
                    unit = (Transform)Instantiate(GamePvA.s_GamePvA.blocking);
                    unit.rotation = Quaternion.Euler(0, 0, 0);
                    pos.y = 0;
                } else {
                    unit = null;
                }
                
                if (unit != null){
					energy[0] -= thisUnitCost;
                    timeSinceSpawn1 = 0.0f;
                    unit.position = pos;
                    // Units placed in PvA are stationary; movement is switched off on the
                    // ShipController right after placement.
                    unit.gameObject.GetComponent<ShipController>().canMove = false;
                }
            }
            
        } else if (whichGame == WhichGame.WarShowdown) {
			// Only 100 or more in energy[0] reaches the purchase code below; the chosen unit's own
			// price must then also be affordable at the check further down.
			if (energy[0] < 80) { return; }
			
			// Level 2 (hero) units cost four times the base price: a unit whose unitCosts entry is
			// 50 costs 200 as a hero.
			float costFactor = 1;
            if(activeUnitLevel == 2){
                costFactor = 4;
            }
            
			if (energy[0] >= 100) {
                Transform unitPrefab = null;
                float spendAmount = 0;
                
				// These are independent ifs keyed on one string, so at most one matches; an
				// unknown type leaves spendAmount at 0 and is rejected by the guard below.
				if(activeUnitType == "infantry") {
                    spendAmount = unitCosts[0] * costFactor;
					unitPrefab = GameScriptWarSD.s_Game.unitGuy;
				}
                
				if(activeUnitType == "sniper") {
                    spendAmount = unitCosts[1] * costFactor;
					unitPrefab = GameScriptWarSD.s_Game.unitGirl;
				}
				
				if(activeUnitType == "grenadier") {
                    spendAmount = unitCosts[2] * costFactor;
					unitPrefab = GameScriptWarSD.s_Game.unitGrenadier;
				}
				
				if(activeUnitType == "chopper") {
                    spendAmount = unitCosts[3] * costFactor;
					unitPrefab = GameScriptWarSD.s_Game.unitChopper;
				}
				
				if(activeUnitType == "tank") {
                    spendAmount = unitCosts[4] * costFactor;
					unitPrefab = GameScriptWarSD.s_Game.unitTank;
				}
				
				if(activeUnitType == "mortarTank") {
                    spendAmount = unitCosts[5] * costFactor;
					unitPrefab = GameScriptWarSD.s_Game.unitMortarTank;
				}
				
                // spendAmount != 0 stands for "a known type was chosen", and the second test
                // rejects a hero or unit the player cannot afford even with 100 or more energy.
                if(spendAmount != 0 && energy[0] >= spendAmount){
					timeSinceSpawn1 = 0.0f;
					showNotification("-"+((int)spendAmount));
					energy[0] -= spendAmount;
					unit = (Transform)Instantiate(unitPrefab);
					unit.position = pos;
	    						
					// The spawn FX is raised 4 units above the spawn point. setTeam is broadcast
					// to the unit and all its children before preStart is sent, and setLevel is
					// sent only afterwards.
					addLaunchIndicator(pos.x);
					addSpawnShipFX(pos + Vector3.up * 4, unit.GetComponent<ShipController>());
					unit.BroadcastMessage("setTeam", 1, SendMessageOptions.DontRequireReceiver );
					unit.SendMessage( "preStart", SendMessageOptions.DontRequireReceiver );
                    
                    if(activeUnitLevel == 2){
                        unit.BroadcastMessage("setLevel", 2);
                        // The hero hint is requested with a fixed key on every hero recruit;
                        // whether it shows again is left to showHint.
                        showHint("HeroUnitRecruited", "Hero units (shown with a star) fire\n more rapidly, have more health, and\ncapture faster than normal units");
                    }
				}
            }
            
            
        } else if (whichGame == WhichGame.ShipBattles) {
			// With 500 or more the big ship is always bought for 500, and otherwise a small one
			// for 100: 520 energy buys a big ship and leaves 20, while 480 buys a small ship and
			// leaves 380.
			if (energy[0] < 100) { return; }
			if (energy[0] >= 500) {
				showNotification("-500");
				energy[0] -= 500.0f;
				timeSinceSpawn1 = 0.0f;
				unit = (Transform)Instantiate(ShipPrefabBig1);
				unit.position = pos;
			} else {
				showNotification("-100");
				energy[0] -= 100.0f;
				timeSinceSpawn1 = 0.0f;
				unit = (Transform)Instantiate(ShipPrefab1);
				unit.position = pos;
			}
			
			addLaunchIndicator(pos.x);
			addSpawnShipFX(pos , unit.GetComponent<ShipController>());
        }
    }
	
    /// <summary>
    /// Returns false when any team 2 unit within 6 units is met first in GameUnit.mList. If a team
    /// 1 unit is met first, it is destroyed, 50 is added to energy[0] and the method returns true.
    /// Units on other teams, or farther away, are ignored.
    /// </summary>
    private bool canSpawnAtPosPvA(Vector3 pos) {
        //determine if there's a free spot on the map, or destroy and refund an enemy's structure if there is one at pos
        foreach(GameUnit unit in GameUnit.mList) {
            // The distance is full 3D, so differences in height count toward the 6-unit radius
            // too.
            if(unit != null && unit.mCtrl != null && Vector3.Distance(pos, unit.transform.position) < 6) {
                if (unit.team == 1) {
					//bomb it!
					if(unit.mCtrl.unitType == "building"){
						// For buildings the labelHp object is destroyed explicitly along with the
						// unit's gameObject.
						Destroy(unit.mCtrl.labelHp);
					}
					Destroy(unit.gameObject);
					energy[0] += 50;
					// The first matching unit in list order ends the scan, so at most one unit is
					// destroyed and refunded per call.
					return true;
                } else if (unit.team == 2) {
                    return false;
                }
            }
        }
        // Reached when no team 1 or team 2 unit lies within 6 units of pos, including when the
        // list is empty.
        return true;
    }
    
    /// <summary>
    /// The big cannonball always starts at (0, 0, -1.6) and flies linearly at speed 80 to where the
    /// ship stood at firing time. When it arrives, iTween calls godShotHit on this gameObject and
    /// passes the ball; the stored target lets that callback see whether the ship still exists.
    /// </summary>
    public void fireGodShot(ShipController ship) {
        Transform cannonBall = (Transform)Instantiate(GamePvA.s_GamePvA.cannonBallBig, new Vector3(0, 0, -1.6f), Quaternion.identity);
        cannonBall.GetComponent<CannonBallSpecial>().target = ship.transform;
        iTween.MoveTo(cannonBall.gameObject, iTween.Hash("x", ship.transform.position.x, "y", ship.transform.position.y, "z", ship.transform.position.z, "easeType", "linear", "loopType", "none", "delay", 0, "speed", 80.0f, "oncomplete", "godShotHit", "oncompleteparams", cannonBall, "oncompletetarget", gameObject));
    }
    
    public void godShotHit(Transform cannonBall) {
        // A destroyed target fails Unity's null test, so a ball whose ship died in flight is
        // removed without dealing damage. Otherwise damage is 7 times bigCannonDamageFactor: with
        // a factor of 2 the ship takes 14.
        if(cannonBall.GetComponent<CannonBallSpecial>().target){
            cannonBall.GetComponent<CannonBallSpecial>().target.GetComponent<GameShip>().ApplyDamage(7 * GamePvA.s_GamePvA.bigCannonDamageFactor, null);
            Instantiate(GamePvA.s_GamePvA.gooSplashSmall, cannonBall.transform.position, Quaternion.identity);
        }
        Destroy(cannonBall.gameObject);
    }
    
    
    //ai logic goes here now
    private void runAI(){
        //ship battle
        if (whichGame == WhichGame.ShipBattles) {
            // -1 is the "no position found" marker for both x values and is tested against below;
            // displaceX is for bypass spawns near a threatened building, displaceX2 for
            // behind-the-lines spawns.
            float displaceX = -1;
            float displaceX2 = -1;
            
            int playerBuildingCount = 0;
            float stratChance = 0.25f;

            //this should be AI specific now
            foreach(GameUnit unit in GameUnit.mList) {
                // A building past zMax that was attacked within the last 4 s or is being captured
                // sets displaceX; if several qualify, the last one in the list wins.
                if(unit != null && unit.mCtrl != null) {
					//direct attack, to aid that if player is attacking
					if(unit.mCtrl.unitType == "building"){
						if(unit.transform.position.z > zMax){
							if(unit.mCtrl.timeSinceAttacked < 4.0f || unit.beingCaptured){
								displaceX = unit.transform.position.x;
                        	}
						}
                    }
					
					//for behind the lines attack strat
					if(unit.mCtrl.unitType == "building" && unit.team == 1){
						playerBuildingCount++;
						displaceX2 = unit.transform.position.x;
					}
					
					// AI building upgrades need more than 200 in energy[1], and more than 1.75
					// times levelTime or more than 700: at levelTime 100 the bar is 175, so 250
					// passes. Each idle (7 s unattacked) team 2 building then has a 5% roll per
					// call, and in the inner test && binds tighter than ||.
					if(unit.mCtrl.unitType == "building" && energy[1] > 200){
						if(energy[1] > (levelTime * 1.75f) || energy[1] > 700){  //allow scripted events
							if(unit.team == 2 && Random.Range( 0.0f, 1.0f ) < 0.05 && unit.mCtrl.timeSinceAttacked > 7){
		                        if(unit.energyGenRate > 0 && unit.transform.position.z > zMax || (unit.energyGenRate > 0 && Random.Range( 0.0f, 1.0f ) < 0.6f) || Random.Range( 0.0f, 1.0f ) < 0.35f){
									unit.mCtrl.upgradeAIBuilding();
		                        }
	                        }
						}
					}
					
                    // In stratId 1 a team 2 building past z 60 that upgrades successfully switches
                    // the AI to stratId 0, which unlocks the regular spawning further down.
                    if(aiStratId == 1){ //strong AI level
						//change strat if at front
						if(unit.mCtrl.unitType == "building"){
							if(unit.transform.position.z > 60 && unit.team == 2){
								if(unit.mCtrl.upgradeAIBuilding()){
									aiStratId = 0;
								}
		                    }
						}
                    }
                }
            }

            GameObject spawnPos = null;
            // Only the first two launches use the named AISpawn1 and AISpawn2 objects; afterwards
            // spawnPos stays null and the x is chosen by strategy instead.
            if (numAiShipsLaunched == 0) {
                spawnPos = GameObject.Find("AISpawn1");
            } else if (numAiShipsLaunched == 1) {
                spawnPos = GameObject.Find("AISpawn2");
            }

            float thisLaunchZ = findSpawnZForAI(spawnPos);
            
            if(targetBehindFronLineAI != null){
                displaceX2 = targetBehindFronLineAI.transform.position.x;
                stratChance = 0.8f;
            }
            
			//AI unit got caught with its pants down! Lets strike there!
			if(AIBlockedLastTime < 3.0f){
				displaceX2 = AIBlockedBy.transform.position.x;
				stratChance = 0.75f;
			}
            
            //bypass there!
            if (displaceX != -1 && timeSinceSpawn2 > 2.0f) {
                spawnShip2(displaceX + Random.Range(-3f, 3f), zMax);
            }
            
            
			//basic AI strat still applies when this flag is true
            if(aiStratId == 1){
                return;
            }
			
			//spawn regularly at the front
			if(energy[1] > (levelTime * 2.25f) || energy[1] > 600){ //allow scripted events
	            if (timeSinceSpawn2 > 1.5f) {
					// Priority: a fixed spawn point first; then the behind-the-lines x, always
					// taken when the player has exactly one building and otherwise with
					// probability stratChance; else a random x within ±conf.xRange.
					if(spawnPos){
					spawnShip2(spawnPos.transform.position.x, thisLaunchZ);
					}else if (displaceX2 != -1 && (playerBuildingCount == 1 || Random.Range(0.0f, 1.0f) < stratChance)) {
						//we got you! attack from behind
						spawnShip2(displaceX2 + Random.Range(-3f, 3f), thisLaunchZ);
	                } else {
	                    spawnShip2(Random.Range(-conf.xRange, conf.xRange), thisLaunchZ); //random attack
	                }
				}
			}
			
        //war showdown
		} else if (whichGame == WhichGame.WarShowdown) {
            float displaceX = -1;
            float displaceX2 = -1;
            
            int playerBuildingCount = 0;
            float stratChance = 0.25f;

            //this should be AI specific now
            foreach(GameUnit unit in GameUnit.mList) {
                if(unit != null && unit.mCtrl != null) {
					//direct attack, to aid that if player is attacking
					if(unit.mCtrl.unitType == "building"){
						if(unit.transform.position.z > zMax){
							if(unit.mCtrl.timeSinceAttacked < 4.0f || unit.beingCaptured){
								displaceX = unit.transform.position.x;
                        	}
						}
                    }
					
					//for behind the lines attack strat
					if(unit.mCtrl.unitType == "building" && unit.team == 1){
						playerBuildingCount++;
						displaceX2 = unit.transform.position.x;
					}
					
					//cheat AI
					float upgradeFactor = 0.025f;
					if(energy[1] > 200){
						if(energy[1] > (levelTime * 1.75f) || energy[1] > 1500){  //allow scripted events
							if(unit.team == 2 && Random.Range( 0.0f, 1.0f ) < upgradeFactor && unit.mCtrl.timeSinceAttacked > 7){
		                        if(unit.energyGenRate > 0 && unit.transform.position.z > zMax || (unit.energyGenRate > 0 && Random.Range( 0.0f, 1.0f ) < 0.6f) || Random.Range( 0.0f, 1.0f ) < 0.35f){
									unit.mCtrl.upgradeAIBuilding();
		                        }
	                        }
						}
					}
					
                    if(aiStratId == 1){ //strong AI level
						//change strat if at front
						if(unit.mCtrl.unitType == "building"){
							if(unit.transform.position.z > 60 && unit.team == 2){
								if(unit.mCtrl.upgradeAIBuilding()){
									aiStratId = 0;
								}
		                    }
						}
                    }
                }
            }

            GameObject spawnPos = null;
            if (numAiShipsLaunched == 0) {
                spawnPos = GameObject.Find("AISpawn1");
            } else if (numAiShipsLaunched == 1) {
                spawnPos = GameObject.Find("AISpawn2");
            }

            float thisLaunchZ = findSpawnZForAIWarSD(spawnPos);
            
            if(targetBehindFronLineAI != null){
                displaceX2 = targetBehindFronLineAI.transform.position.x;
                stratChance = 0.8f;
            }
            
            // At difficulty above 2 (default 3) the AI aims behind the lines at aiTarget with a
            // 0.9 chance. When that target reaches farther than 25, energy[1] is under 210 and
            // more than 5 s have passed since the last spawn, the whole call returns, skipping the
            // bypass and regular spawns.
            if(aiTarget != null && PlayerPrefs.GetInt("newDifficulty", 3) > 2){
                displaceX2 = aiTarget.transform.position.x;
                stratChance = 0.9f;
                
                if(aiTarget.maxFireRange > 25 && energy[1] < 210 && timeSinceSpawn2 > 5){
                    return;
                }
            }
			
			//AI unit got caught with its pants down! Lets strike there!
			if(AIBlockedLastTime < 3.0f){
				displaceX2 = AIBlockedBy.transform.position.x;
				stratChance = 0.75f;
			}
            
            //bypass there!
            if (displaceX != -1 && timeSinceSpawn2 > 2.0f) {
                spawnShip2(displaceX + Random.Range(-3f, 3f), zMax);
            }
            
            
			//basic AI strat still applies when this flag is true
            if(aiStratId == 1){
                return;
            }
            
			//spawn regularly at the front
			if(energy[1] > (levelTime * 2.25f) || energy[1] > unitCosts[5] * heroCostFactor){ //allow scripted events
	            if (timeSinceSpawn2 > 1.5f) {
					if(spawnPos){
					spawnShip2(spawnPos.transform.position.x, thisLaunchZ);
					}else if (displaceX2 != -1 && (playerBuildingCount == 1 || Random.Range(0.0f, 1.0f) < stratChance)) {
						//we got you! attack from behind
						spawnShip2(displaceX2 + Random.Range(-3f, 3f), thisLaunchZ);
	                } else {
	                    spawnShip2(Random.Range(-20f, 20f), thisLaunchZ); //random attack
	                }
				}
			}
        	
            
        } else if (whichGame == WhichGame.PvA) {
            //bomb it!
            spawnShipEnemyPvA(Random.Range(xMin, xMax), zMax);
        }
    }
    
    /// <summary>
    /// Places nine towns at x = -20, -15, ... 20. Odd levels get a flat row at z 0. Even levels
    /// seed the random generator with the level number so the same level always yields the same
    /// layout, and may leave a gap and push some towns deeper in z.
    /// </summary>
    private void placeTownsPvA() {
        float spawnX = 0.0f;
        float spawnZ = 0.0f;
        
        if(GamePvA.s_GamePvA.level % 2 == 1){
            for(int j = 0; j < 9; j++) {
                spawnX = roundToMultiple(-20 + j * 5, 5);
                spawnZ = 0;
                Transform unit = (Transform)Instantiate(GamePvA.s_GamePvA.town, new Vector3(spawnX,0,spawnZ), Quaternion.identity);
            }
        }else{
            //make it be required to deal with some bridges, but keep some generic randomness to each level
            Random.seed = GamePvA.s_GamePvA.level;

            // Both values grow with the level: level 14 gives threshold 2 (capped at 5), and level
            // 20 gives maxZ 20/4 + 1 = 6 (the division is capped at 27).
            float threshold = Mathf.Min(GamePvA.s_GamePvA.level/7, 5);
            float maxZ = Mathf.Min(GamePvA.s_GamePvA.level/4, 27) + 1; //27 max for ship clipping, after that bonus
            
            float zSum = 0.0f;
            
            float applyZ = 0;
            
            float walkToThreshold = -100.0f; //set this to a range greater then possible, and it won't happen, on level 1, lets make it a certain width, in the middle
            float walkToLength = 1;
            
            // Random.Range with integer arguments excludes the upper bound, so the gap starts at
            // slot 0 to 7. With threshold 3 and length 2, slots 3 and 4 (x = -5 and 0) get no
            // town. Level 0 keeps -100, so no slot is skipped.
            if(GamePvA.s_GamePvA.level > 0){
                walkToThreshold = Random.Range(0, 8);
                if(GamePvA.s_GamePvA.level > 15){ 
                    walkToLength = 2; //make it a super long way around after a while
                }
            }
            
            for(int j = 0; j < 9; j++) {
                //what will the length of the bridge be at this level?
                
                if(j >= walkToThreshold && j < walkToThreshold+walkToLength){
                    continue;
                }
            
                spawnX = roundToMultiple(-20 + j * 5, 5);
                spawnZ = 0;
                
                // zSum is tested before it is added to, so the last increment can carry the
                // running total past maxZ.
                if(zSum < maxZ){
                    //should we add z?
                    //have say 1/3rd of the towns be taller
                    if(GamePvA.s_GamePvA.level > 50 || Random.Range(0.0f, 1.0f) < 0.5f){
                        // threshold is a float, so this is the float Range and applyZ is
                        // fractional: with threshold 2, applyZ falls between 0 and 3 and spawnZ
                        // between 0 and 15 before snapping to a multiple of 5. Levels above 50
                        // always apply depth.
                        applyZ = Random.Range(0, threshold + 1);
                        spawnZ = applyZ*5;

                        zSum += applyZ; //so as to not max the map out on all levels
                    }
                }
                spawnZ = roundToMultiple(spawnZ, 5); //just in case numbers dont add up
                
                Transform unit = (Transform)Instantiate(GamePvA.s_GamePvA.town, new Vector3(spawnX,0,spawnZ), Quaternion.identity);
            }
        }
		
		// Reseeds from elapsed time so the randomness after the layout does not repeat the seeded
		// sequence.
		Random.seed = (int)Time.time;
		
    }

    /// <summary>
    /// Spawns one PvA enemy. It costs a flat 100 from energy[1] whatever the type, and its prefab,
    /// texture type, health and speed are picked from a difficulty index.
    /// </summary>
    private void spawnShipEnemyPvA(float spawnX, float spawnZ) {
        spawnX = roundToMultiple(spawnX, 5);
        if (energy[1] < 100) { return; }
        
		if(numShipsOnTeam(2) > maxShipsPerTeam){
			return;
		}

        // After 150 s nothing spawns until 160 s. The first call at or after 160 sends one final
        // enemy, and finalEnemySent blocks every call after it.
        if(levelTime > 150){
            //we need a slight delay
            if(finalEnemySent){
                return;
            }
            if(levelTime < 160){
                return;
            }else{
                finalEnemySent = true;
            }
        }
        
        numAiShipsLaunched++;
        
        Transform unit = null;
        Transform unitPrefab = null;
        
        int shipType = 0; //none, same as bug4
        float baseHealth = 0.0f;
        float moveSpeed = 1.0f;

        // Difficulty rises by one step every 30 s: with alienUnitLevels 5 at levelTime 95,
        // unitLevel = 5 + 3 = 8 and the integer Range picks an index from 8 to 18.
        int unitLevel = GamePvA.s_GamePvA.alienUnitLevels + ((int)levelTime/30);
        int unitRandomness = 10;
        
        float rareChance = 0.05f;
        float ultraRareChance = 0.02f;
        
        int unitIndex = unitLevel + Random.Range(0, unitRandomness+1); //10 units per level, random
        // The final enemy always uses index unitLevel + 21, for example 8 + 21 = 29. Otherwise a
        // 5% roll drops to 0..unitLevel, and an independent 2% roll afterwards can override it
        // with unitLevel+11 to unitLevel+15.
        if(levelTime >= 160){
            unitIndex = unitLevel + unitRandomness + 11;
        }else{
            if(Random.Range( 0.0f, 1.0f ) < rareChance){
                unitIndex = Random.Range(0, unitLevel+1);  //rare burst of level - 1
            }
            if(Random.Range( 0.0f, 1.0f ) < ultraRareChance){
                unitIndex = Random.Range(unitLevel + unitRandomness + 1, unitLevel + unitRandomness + 1 + 5);  //ultra rare burst of stuff
            }
        }

        // Each branch adds its band width to unitListSum before comparing, so the bands end at 10,
        // 15, 25, 35, 40, 50 and so on. Index 29 fails below 10, 15 and 25, passes below 35, and
        // yields bug1 with type 0, 250 health and speed 1.
        int unitListSum = 0;
        if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.bug4;
            shipType = 2;
            baseHealth = 10;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 5)){
            unitPrefab = GamePvA.s_GamePvA.bug4;
            shipType = 0;
            baseHealth = 10;
            moveSpeed = 3.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.bug4;
            shipType = 1;
            baseHealth = 50;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.bug1;
            shipType = 0;
            baseHealth = 250;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 5)){
            unitPrefab = GamePvA.s_GamePvA.bug1;
            shipType = 1;
            baseHealth = 250;
            moveSpeed = 3.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.bug1;
            shipType = 2;
            baseHealth = 1250;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.ship1;
            shipType = 0;
            baseHealth = 1250;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.ship2;
            shipType = 0;
            baseHealth = 4000;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.bug2;
            shipType = 0;
            baseHealth = 6000;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 5)){
            unitPrefab = GamePvA.s_GamePvA.bug2;
            shipType = 1;
            baseHealth = 750;
            moveSpeed = 3.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.bug2;
            shipType = 2;
            baseHealth = 4000;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.bug3;
            shipType = 2;
            baseHealth = 100000;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 5)){
            unitPrefab = GamePvA.s_GamePvA.bug3;
            shipType = 2;
            baseHealth = 100000;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.bug3;
            shipType = 2;
            baseHealth = 500000;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.ship3;
            shipType = 0;
            baseHealth = 500000;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.ship4;
            shipType = 0;
            baseHealth = 1500000;
            moveSpeed = 1.0f;
        }else if(unitIndex < (unitListSum += 10)){
            unitPrefab = GamePvA.s_GamePvA.ship4;
            shipType = 0;
            baseHealth = 1500000;
            moveSpeed = 1.0f;
        }

        
        energy[1] -= 100.0f;
        unit = (Transform)Instantiate(unitPrefab);
        timeSinceSpawn2 = 0.0f;

        // The position is clamped into the map bounds, and enemies appear at y -4, turned 180
        // degrees.
        spawnX = Mathf.Clamp(spawnX, xMin, xMax);
        spawnZ = Mathf.Clamp(spawnZ, zMin, zMax);

        Vector3 pos = new Vector3(spawnX, -4, spawnZ);
        unit.position = pos;
        unit.rotation = Quaternion.Euler(0, 180, 0);
        addSpawnShipFX(pos, unit.GetComponent<ShipController>());
        addLaunchIndicator2(pos.x);
        
        // mStats must be assigned from the GameShip component before its health can be set;
        // current (x) and maximum (y) health both start at baseHealth.
        unit.GetComponent<ShipController>().baseHealth = baseHealth;
        unit.GetComponent<ShipController>().mStats = unit.GetComponent<GameShip>();
        unit.GetComponent<ShipController>().mStats.health.x = unit.GetComponent<ShipController>().baseHealth;
        unit.GetComponent<ShipController>().mStats.health.y = unit.GetComponent<ShipController>().baseHealth;
        unit.GetComponent<ShipController>().mStats.maxMovementSpeed = moveSpeed;
        
        // shipType is the value chosen in the table above, sent to every child that handles
        // setEnemyTexture.
        unit.BroadcastMessage("setEnemyTexture", shipType, SendMessageOptions.DontRequireReceiver );
    }

    /// <summary>
    /// AI spawn at (spawnX, spawnZ) for the current mode. Every mode needs at least 100 in
    /// energy[1] and a team 2 count within the cap before anything is bought.
    /// </summary>
    private void spawnShip2(float spawnX, float spawnZ) {
		if(whichGame == WhichGame.PvA){
            spawnX = roundToMultiple(spawnX, 5);
        }
        if (energy[1] < 100) { return; }
        
		//don't spam unneeded additional ships
		if(numShipsOnTeam(2) > maxShipsPerTeam){
			return;
		}

        numAiShipsLaunched++;
        
        Transform unit;
        
        if (whichGame == GameScript.WhichGame.PvA) {
            energy[1] -= 100.0f;
            unit = (Transform)Instantiate(EnemyPrefab1);
            timeSinceSpawn2 = 0.0f;

            spawnX = Mathf.Clamp(spawnX, xMin, xMax);
            spawnZ = Mathf.Clamp(spawnZ, zMin, zMax);

            Vector3 pos = new Vector3(spawnX, -4, spawnZ);
            unit.position = pos;
            unit.rotation = Quaternion.Euler(0, 180, 0);
            addSpawnShipFX(pos, unit.GetComponent<ShipController>());
            addLaunchIndicator2(pos.x);
        } else if (whichGame == WhichGame.ShipBattles) {
            // The AI buys a big ship only at 600 or more, so after paying 500 it keeps at least
            // 100, unlike the player's 500 bar.
            if (energy[1] >= 600) {
                energy[1] -= 500.0f;
                unit = (Transform)Instantiate(EnemyPrefabBig1);
            } else {
                energy[1] -= 100.0f;
                unit = (Transform)Instantiate(EnemyPrefab1);
            }
            timeSinceSpawn2 = 0.0f;
            
            spawnX = Mathf.Clamp(spawnX, xMin, xMax);
            spawnZ = Mathf.Clamp(spawnZ, zMin, zMax);

            Vector3 pos = new Vector3(spawnX, -4, spawnZ);
            unit.position = pos;
            unit.rotation = Quaternion.Euler(0, 180, 0);
            addSpawnShipFX(pos, unit.GetComponent<ShipController>());
            addLaunchIndicator2(pos.x);
        } else if (whichGame == WhichGame.WarShowdown) {
			// The basic infantry price is the floor, so the final else below can always pay it.
			if (energy[1] < unitCosts[0]) {
                return; //cant even buy basic unit
            }
				
			timeSinceSpawn2 = 0.0f;
				
			Transform unitPrefab;			
            int unitLevel = 1;
            
            // One roll drives the whole ladder, with thresholds falling in 0.08 steps from 0.92 to
            // 0.12; each tier also needs its price and its unitUnlocked flag (0 to 5 plain, 6 to
            // 11 hero). With everything affordable and unlocked, a roll of 0.5 fails every test
            // down to the 0.44 tier and buys a plain tank.
            float rareUnit = Random.Range( 0.0f, 1.0f );
            
			if(energy[1] >= unitCosts[5] * heroCostFactor && rareUnit > 0.92f && unitUnlocked[11]){
				energy[1] -= unitCosts[5] * heroCostFactor;
				unitPrefab = GameScriptWarSD.s_Game.unitMortarTank;
                unitLevel = 2;
            }else if(energy[1] >= unitCosts[4] * heroCostFactor && rareUnit > 0.84f && unitUnlocked[10]){
				energy[1] -= unitCosts[4] * heroCostFactor;
				unitPrefab = GameScriptWarSD.s_Game.unitTank;
                unitLevel = 2;
			}else if(energy[1] >= unitCosts[3] * heroCostFactor && rareUnit > 0.76f && unitUnlocked[9]){
				energy[1] -= unitCosts[3] * heroCostFactor;
				unitPrefab = GameScriptWarSD.s_Game.unitChopper;
                unitLevel = 2;
			}else if(energy[1] >= unitCosts[2] * heroCostFactor && rareUnit > 0.68f && unitUnlocked[8]){
				energy[1] -= unitCosts[2] * heroCostFactor;
				unitPrefab = GameScriptWarSD.s_Game.unitGrenadier;
                unitLevel = 2;
			}else if(energy[1] >= unitCosts[5] && rareUnit > 0.60f && unitUnlocked[5]){
				energy[1] -= unitCosts[5];
				unitPrefab = GameScriptWarSD.s_Game.unitMortarTank;
			}else if(energy[1] >= unitCosts[1] * heroCostFactor && rareUnit > 0.52f && unitUnlocked[7]){
				energy[1] -= unitCosts[1] * heroCostFactor;
				unitPrefab = GameScriptWarSD.s_Game.unitGirl;
                unitLevel = 2;
			}else if(energy[1] >= unitCosts[4] && rareUnit > 0.44f && unitUnlocked[4]){
				energy[1] -= unitCosts[4];
				unitPrefab = GameScriptWarSD.s_Game.unitTank;
			}else if(energy[1] >= unitCosts[0] * heroCostFactor && rareUnit > 0.36f && unitUnlocked[6]){
				energy[1] -= unitCosts[0] * heroCostFactor;
				unitPrefab = GameScriptWarSD.s_Game.unitGuy;
                unitLevel = 2;
			}else if(energy[1] >= unitCosts[3] && rareUnit > 0.28f && unitUnlocked[3]){
				energy[1] -= unitCosts[3];
				unitPrefab = GameScriptWarSD.s_Game.unitChopper;
			}else if(energy[1] >= unitCosts[2] && rareUnit > 0.2f && unitUnlocked[2]){
				energy[1] -= unitCosts[2];
				unitPrefab = GameScriptWarSD.s_Game.unitGrenadier;
			}else if(energy[1] >= unitCosts[1] && rareUnit > 0.12f && unitUnlocked[1]){
				energy[1] -= unitCosts[1];
				unitPrefab = GameScriptWarSD.s_Game.unitGirl;
			}else{
				energy[1] -= unitCosts[0];
				unitPrefab = GameScriptWarSD.s_Game.unitGuy;
			}
            
			unit = (Transform)Instantiate(unitPrefab);
			// As with the player's units, the team is broadcast before preStart and the hero level
			// is applied after it.
			unit.BroadcastMessage("setTeam", 2, SendMessageOptions.DontRequireReceiver );
			timeSinceSpawn2 = 0.0f;
			
            spawnX = Mathf.Clamp(spawnX, xMin, xMax);
            spawnZ = Mathf.Clamp(spawnZ, zMin, zMax);

            Vector3 pos = new Vector3(spawnX, -4, spawnZ);
            unit.position = pos;
            unit.rotation = Quaternion.Euler(0, 180, 0);
			
			addLaunchIndicator2(pos.x);
	        addSpawnShipFX(pos + Vector3.up * 4, unit.GetComponent<ShipController>());
			unit.SendMessage( "preStart", SendMessageOptions.DontRequireReceiver );
            
            if(unitLevel == 2){
                unit.BroadcastMessage("setLevel", 2);
            }
        }
    }
    
    /// <summary>
    /// NGUITools.AddChild parents a copy of healthLabelPrefab under uiPanel; the label is scaled to
    /// 28 and returned for the caller to position and update.
    /// </summary>
    public GameObject addHealthLabel() {
		GameObject panelUI = NGUITools.AddChild(uiPanel, healthLabelPrefab);
		panelUI.transform.localScale = new Vector3(28, 28, 1);
		
		return panelUI;
    }
    
    /// <summary>
    /// Only x follows the spawn; every player launch indicator sits at the fixed height 0.26 and
    /// depth z 33.
    /// </summary>
    public void addLaunchIndicator(float spawnX) {
        Transform newIndicator = (Transform)Instantiate(LaunchIndicator);
        Vector3 pos = new Vector3(spawnX, 0.26f, 33);
        newIndicator.position = pos;
    }
}
