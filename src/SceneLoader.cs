using UnityEngine;

public class SceneLoader : MonoBehaviour {
	
	private float timeLoaded;
	private bool startedLoad;
	
	// Use this for initialization
	void Start () {
		timeLoaded = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		// Runs once, on the first frame, so the loader scene is drawn before the next scene loads.
		if(!startedLoad)
		{
			startedLoad = true;
			
			// Level scenes are named prefix plus number, e.g. prefix "first" and levelNum 3 load
			// "first3".
			int levelNum = PlayerPrefs.GetInt("levelNum");
			
			string numStr = levelNum.ToString();
			string prefix = PlayerPrefs.GetString("levelPrefix");
			// Any prefix containing MainMenu is loaded as a scene name of its own, with no number.
			if(prefix.IndexOf("MainMenu") > -1)	Application.LoadLevel(prefix);
			else if(GameScript.whichGame == GameScript.WhichGame.WarShowdown)
			{
				PlayerPrefs.SetInt("NotFirstLoad", 1);
				Application.LoadLevel("warShowdown");
			}
			else if(prefix == "rand")
			{
				PlayerPrefs.SetInt("NotFirstLoad", 1);
				Application.LoadLevel("rand1");
			}
			else
			{
				PlayerPrefs.SetInt("NotFirstLoad", 1);	// so that we can set camera to full for player
				Application.LoadLevel(prefix + numStr);
			}
		}
	}
}
