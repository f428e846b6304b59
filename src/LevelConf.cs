using UnityEngine;

/// <summary>
/// The level's configuration, on "_Conf" (or under "Levels" when testing levels).
/// </summary>
public class LevelConf : MonoBehaviour {
	
	public static class LevelType {
		public const int MAINMENU = 0;
	}
	
	// 0 the main menu, 1 a playable level
	public int levelType;
	
	// arena extents: x from -xRange to xRange, z up to zMax
	public float xRange = 20, zMax = 70;
	
	// hint shown at the level's start, empty for none
	public string hint = "";
}
