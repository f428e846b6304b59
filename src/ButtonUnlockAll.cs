/*
 * Debug-only button that raises the unlocked-level count for each level prefix and grants 1000
 * unlock points, then reloads the level so screens such as WorldPanel read the new values.
 */
using UnityEngine;

public class ButtonUnlockAll : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Outside a debug build the button removes itself at startup.
		if(!GameScript.DEBUG_BUILD)
			Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnClick() {
		
		PlayerPrefs.SetInt("levelsUnlockedfirst", 30);
		PlayerPrefs.SetInt("levelsPlayedfirst", 30);
		PlayerPrefs.SetInt("levelsUnlockedstyx", 30);
		PlayerPrefs.SetInt("levelsUnlockedsea", 30);
		PlayerPrefs.SetInt("levelsUnlockedrand", 40);
		PlayerPrefs.SetInt("levelsUnlockedwsdA", 40);
		PlayerPrefs.SetInt("levelsUnlockedwsdB", 40);
		PlayerPrefs.SetInt("levelsUnlockedwsdC", 40);
		PlayerPrefs.SetInt("levelsUnlockedwsdrand", 40);
		PlayerPrefs.SetInt("levelsUnlockedwsdrandA", 40);
		PlayerPrefs.SetInt("levelsUnlockedwsdrandB", 40);
		
		PlayerPrefs.SetInt("unlockPoints", 1000);
		
		// Save writes the values to disk, so they persist beyond this session.
		PlayerPrefs.Save();
		
		GameObject.Find("_Game").SendMessage("reloadLevel");
	}
}
