using UnityEngine;

// Drives a unit or structure: levels, upgrades, moving, firing and capture.
public class ShipController : MonoBehaviour {
	public string unitType = "ship";	// "ship" for units, "building" for structures
	public bool canMove = true;
	public bool useNewFireMode = true;	// only such units can be selected
	public GameShip mStats;
	public Transform shadow;	// child whose renderer shows selection
	public int level = 1;
	public int maxLevel = 3;
	public int[] costForLevel = new int[] { 0, 200, 500 };	// [level] = price of the next level
	public float baseEnergyGenRate = 0;
	public float rewardForCapture = 0;
	public bool spawnPoint = false;	// a home base
	public float maxFireRange = 10;
	public bool goldBuffed = false;
	public float timeSinceAttacked = 1000;
	public float baseHealth = 100;
	public GameObject labelHp;

	public float fireRate = 1;	// shots per second
	public float damage = 10;
	public float captureTime = 5;
	public float captureRange = 6;

	public Cannon.CannonTypeAiming cannonAiming;
	public Cannon.CannonTypeVisual cannonVisual;

	ShipController targetUnit;
	Vector3 targetPos;
	bool hasTargetPos = false;
	Order order = Order.advance;
	float timeSinceFired = 1000;
	float captureProgress = 0;
	int capturingTeam = 0;

	void Awake() {
		preStart();
	}

	// readies a freshly instantiated unit before its first frame
	public void preStart() {
		mStats = GetComponent<GameShip>();
		mStats.mCtrl = this;
		mStats.health = new Vector2(baseHealth * level, baseHealth * level);
		if (unitType == "building") {
			mStats.energyGenRate = baseEnergyGenRate * level;
		}
	}

	public void setLevel(int newLevel) {
		level = Mathf.Clamp(newLevel, 1, maxLevel);
		// health, fire rate (and capture speed for units) grow with level; a structure pays more
		float oldMax = mStats.health.y;
		mStats.health.y = baseHealth * level;
		mStats.health.x = Mathf.Max(0, mStats.health.x + mStats.health.y - oldMax);
		if (unitType == "building") {
			mStats.energyGenRate = baseEnergyGenRate * level;
		}
	}

	public void upgradeLevel() {
		if (level < maxLevel) {
			setLevel(level + 1);
		}
	}

	// the player taps one of their structures: upgrade it if energy covers the price
	public void tapped() {
		GameScript g = GameScript.s_Game;
		if (!canUpgrade(1)) {
			return;
		}
		int cost = costForLevel[level];
		g.energy[0] -= cost;
		g.SendMessage("showNotification", "-" + cost);
		upgradeLevel();
		g.SendMessage("playSoundBuildingUpgrade", transform.position);
		// tutorial step 9 waits for this
		g.SendMessage("structureUpgraded", SendMessageOptions.DontRequireReceiver);
	}

	public bool upgradeAIBuilding() {
		if (!canUpgrade(2)) {
			return false;
		}
		GameScript.s_Game.energy[1] -= costForLevel[level];
		upgradeLevel();
		GameScript.s_Game.SendMessage("playSoundBuildingUpgrade", transform.position);
		return true;
	}

	bool canUpgrade(int team) {
		GameScript g = GameScript.s_Game;
		return g != null && mStats.team == team && unitType == "building" && !mStats.beingCaptured
			&& level < maxLevel && level < costForLevel.Length && costForLevel[level] <= g.energy[team - 1];
	}

	public void setShadowMat(Material mat, int seconds) {
		if (!shadow) {
			return;
		}
		shadow.gameObject.renderer.material = mat;
		CancelInvoke("resetShadowMat");
		if (seconds > 0) {
			Invoke("resetShadowMat", seconds);
		}
	}

	void resetShadowMat() {
		shadow.gameObject.renderer.material = GameScriptWarSD.s_Game.unitShadow;
	}

	public void setCannonType(Cannon.CannonTypeAiming aiming, Cannon.CannonTypeVisual visual) {
		cannonAiming = aiming;
		cannonVisual = visual;
	}

	public void setTargetUnit(ShipController target) {
		// a friendly target is a place to go to
		if (target.mStats.team == mStats.team) {
			setTargetPos(target.transform.position);
			return;
		}
		targetUnit = target;
		hasTargetPos = false;
	}

	public void setTargetPos(Vector3 pos) {
		targetPos = pos;
		hasTargetPos = true;
		targetUnit = null;
	}

	public void setOrder(Order newOrder) {
		order = newOrder;
		targetUnit = null;
		hasTargetPos = false;
	}

	void Update() {
		GameScript g = GameScript.s_Game;
		if (g == null || mStats == null || mStats.mDestroyed) {
			return;
		}
		timeSinceAttacked += Time.deltaTime;
		timeSinceFired += Time.deltaTime;
		if (unitType == "building") {
			updateCapture(g);
		}
		// neutral pieces neither fire nor move
		if (mStats.team == 0) {
			return;
		}
		GameShip enemy = maxFireRange > 0 ? findEnemy() : null;
		if (enemy != null && timeSinceFired >= 1 / (fireRate * (1 + 0.5f * (level - 1)))) {
			timeSinceFired = 0;
			enemy.ApplyDamage(damage, this);
		}
		// a unit stops to fire at units (not at structures it walks in to capture), unless retreating
		bool stop = enemy != null && enemy.mCtrl.canMove && order != Order.retreat;
		if (canMove && !stop) {
			move(g);
		}
	}

	// nearest enemy in range, units before structures; the set target first
	GameShip findEnemy() {
		if (targetUnit && isEnemy(targetUnit.mStats) && flatDist(targetUnit.transform.position) <= maxFireRange) {
			return targetUnit.mStats;
		}
		GameShip best = null;
		float bestScore = 0;
		foreach (GameShip s in GameUnit.mList) {
			if (!isEnemy(s)) {
				continue;
			}
			float d = flatDist(s.transform.position);
			if (d > maxFireRange) {
				continue;
			}
			float score = d + (s.mCtrl.canMove ? 0 : 1000);
			if (best == null || score < bestScore) {
				best = s;
				bestScore = score;
			}
		}
		return best;
	}

	bool isEnemy(GameShip s) {
		return s != null && s.mCtrl != null && !s.mDestroyed && s.team != 0 && s.team != mStats.team;
	}

	float flatDist(Vector3 p) {
		Vector3 d = p - transform.position;
		d.y = 0;
		return d.magnitude;
	}

	// nearest structure not of this team within range
	ShipController nearestStructure(float range) {
		ShipController best = null;
		foreach (GameShip s in GameUnit.mList) {
			if (s.mCtrl == null || s.mCtrl.unitType != "building" || s.team == mStats.team) {
				continue;
			}
			float d = flatDist(s.transform.position);
			if (d < range) {
				best = s.mCtrl;
				range = d;
			}
		}
		return best;
	}

	void move(GameScript g) {
		Vector3 pos = transform.position;
		Vector3 dest = pos;
		float stopDist = 0.5f;
		if (targetUnit && (targetUnit.mStats.mDestroyed || targetUnit.mStats.team == mStats.team)) {
			targetUnit = null;	// dead or taken
		}
		if (targetUnit) {
			dest = targetUnit.transform.position;
			stopDist = targetUnit.canMove ? maxFireRange * 0.8f : captureRange * 0.5f;
		} else if (hasTargetPos) {
			dest = targetPos;
			if (flatDist(dest) <= stopDist) {
				hasTargetPos = false;
				order = Order.hold;
			}
		} else if (order == Order.advance) {
			// capture structures along the way, else on toward the enemy's side
			float end = mStats.team == 1 ? g.zMax : g.zMin;
			ShipController s = nearestStructure(Mathf.Abs(pos.z - end) < 1 ? 1000000 : 20);
			if (s) {
				dest = s.transform.position;
				stopDist = captureRange * 0.5f;
			} else {
				dest.z = end;
			}
		} else if (order == Order.retreat) {
			dest.z = mStats.team == 1 ? g.zMin : g.zMax;
		}
		Vector3 d = dest - pos;
		d.y = 0;
		float dist = d.magnitude;
		if (dist > stopDist) {
			transform.position = pos + d / dist * Mathf.Min(mStats.maxMovementSpeed * Time.deltaTime, dist - stopDist);
		}
	}

	// enemy units near and none of this team's: captured after captureTime (faster by heroes)
	void updateCapture(GameScript g) {
		int team = 0;
		bool contested = false;
		float rate = 0;
		ShipController capturer = null;
		foreach (GameShip s in GameUnit.mList) {
			if (s.mDestroyed || s.team == 0 || s.mCtrl == null || !s.mCtrl.canMove || flatDist(s.transform.position) > captureRange) {
				continue;
			}
			if (s.team == mStats.team || (team != 0 && s.team != team)) {
				contested = true;
				break;
			}
			team = s.team;
			if (s.mCtrl.level > rate) {
				rate = s.mCtrl.level;
				capturer = s.mCtrl;
			}
		}
		mStats.beingCaptured = team != 0 && !contested;
		if (!mStats.beingCaptured || team != capturingTeam) {
			captureProgress = 0;
			capturingTeam = mStats.beingCaptured ? team : 0;
		}
		if (!mStats.beingCaptured) {
			return;
		}
		captureProgress += Time.deltaTime * rate;
		if (captureProgress < captureTime) {
			return;
		}
		// captured
		bool homeBase = spawnPoint && mStats.team != 0;
		gameObject.BroadcastMessage("setTeam", team, SendMessageOptions.DontRequireReceiver);
		mStats.beingCaptured = false;
		captureProgress = 0;
		capturingTeam = 0;
		mStats.health.x = mStats.health.y;
		g.energy[team - 1] += rewardForCapture;
		g.PlayClipAtPoint(g.audioCaptured, transform.position);
		if (homeBase) {
			g.gameWinUnit = capturer;
			g.SendMessage("notifyTeamWon", team);
		}
	}
}
