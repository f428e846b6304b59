using UnityEngine;

public class ButtonPause : MonoBehaviour {
	
	private float lastClickTime;
	
	// Use this for initialization
	void Start () {
		lastClickTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnClick() {
		// Uses real time so the 0.5 s guard also works while timeScale is zero.
		if (Time.realtimeSinceStartup - lastClickTime < 0.5f) return;		
		lastClickTime = Time.realtimeSinceStartup;

		// A zero timeScale is taken to mean paused, so this button toggles.
		if(Time.timeScale != 0)	GameScript.s_Game.pause();
		else					GameScript.s_Game.unpause();
	}
}
