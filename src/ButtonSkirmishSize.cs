using UnityEngine;

// Starts a skirmish of this size: small, wide, narrow, medium, large or random.
public class ButtonSkirmishSize : MonoBehaviour {
	
	public string size;
	
	private void OnClick() {
		PlayerPrefs.SetString("skirmishSizeString", size);
		PlayerPrefs.SetString("levelPrefix", "wsdrand");
		PlayerPrefs.SetInt("levelNum", 0);	// level 0 takes a fresh seed
		GameScript.s_Game.loadSceneLoader();
	}
}
