/*
 * Reloads the current level through the _Game object, first copying the last random seed into
 * useRandSeed so the reloaded random map matches the one just played.
 */
using UnityEngine;

public class ButtonRestart : MonoBehaviour {
	
	private float lastClickTime;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnClick() {
		if (Time.realtimeSinceStartup - lastClickTime < 0.1f) return;		
		lastClickTime = Time.realtimeSinceStartup;
		
		// In PvP the seed is reused only on a "rand" level with levelNum 0 and a nonzero stored
		// seed; otherwise useRandSeed is left unchanged.
		if( GameScript.whichGame == GameScript.WhichGame.PvP && 
			Application.loadedLevelName.IndexOf("rand") > -1 && 
			PlayerPrefs.GetInt("levelNum", -1) == 0 && 
			PlayerPrefs.GetInt("lastRandSeed", 0) != 0 )
		{
			PlayerPrefs.SetInt("useRandSeed", PlayerPrefs.GetInt("lastRandSeed", 0));
		}
		
		// for WSD
		if(GameScript.whichGame == GameScript.WhichGame.WarShowdown)
		{
			PlayerPrefs.SetInt("useRandSeed", PlayerPrefs.GetInt("lastRandSeed", 0));
		}
		
		GameObject.Find("_Game").SendMessage("reloadLevel");
	}
}
