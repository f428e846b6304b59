using UnityEngine;

// A unit's or structure's state in play: list membership, damage and death.
public class GameShip : GameUnit {
	public bool mDestroyed = false;
	public float timeSinceDeath = 0;
	public float maxMovementSpeed = 3;

	void OnEnable() {
		// joins only when active in the scene (assets never get OnEnable)
		mCtrl = GetComponent<ShipController>();
		if (!mList.Contains(this)) {
			mList.Add(this);
		}
	}

	void OnDisable() {
		mList.Remove(this);
	}

	void OnDestroy() {
		mList.Remove(this);
	}

	void Update() {
		// a dead unit lies a moment, then goes (removeAllShips sets 6 to clear it at once)
		if (mDestroyed) {
			timeSinceDeath += Time.deltaTime;
			if (timeSinceDeath > 2) {
				destroyMe();
			}
		}
	}

	public void setTeam(int newTeam) {
		team = newTeam;
	}

	public void ApplyDamage(float damage, ShipController attacker) {
		if (mDestroyed) {
			return;
		}
		health.x = Mathf.Max(0, health.x - damage);
		if (mCtrl) {
			mCtrl.timeSinceAttacked = 0;
		}
		// structures aren't destroyed, they are captured
		if (health.x <= 0 && (mCtrl == null || mCtrl.unitType != "building")) {
			mDestroyed = true;
			timeSinceDeath = 0;
			GameScript g = GameScript.s_Game;
			if (g) {
				if (g.destroyedFX) {
					Instantiate(g.destroyedFX, transform.position, Quaternion.identity);
				}
				g.PlayClipAtPoint(g.audioShipDestroyed, transform.position);
			}
		}
	}

	// leaves mList at once (removeAllShips counts on that) and destroys the object
	public void destroyMe() {
		mList.Remove(this);
		Destroy(gameObject);
	}
}
