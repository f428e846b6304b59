using UnityEngine;

/// <summary>
/// Data of the PvA mode; its logic is in GameScript.
/// </summary>
public class GamePvA : MonoBehaviour {
	
	public static GamePvA s_GamePvA = null;
	
	public int level;
	public int alienUnitLevels;
	
	public float initialGoldGen, townGenRate, alienInitialGoldRate, alienGoldRateTimeFactor;
	public float bigCannonGenRateFactor, bigCannonMaxAmmo, bigCannonDamageFactor;
	
	public Transform town, goldGen, blocking, cannonBallBig, gooSplashSmall;
	public Transform bug1, bug2, bug3, bug4, ship1, ship2, ship3, ship4;
	
	void Awake () {
		s_GamePvA = this;
	}
}
