/*
 * Binds a checkbox to the music preference, which defaults to on, and tells the _Game object
 * whenever it changes.
 */
using UnityEngine;

public class MusicCheckbox : MonoBehaviour {
	
	UICheckbox checkbox;
	
	// Use this for initialization
	void Start () {
		checkbox = gameObject.GetComponent<UICheckbox>();
		if(!PlayerPrefs.HasKey("music"))
			PlayerPrefs.SetInt("music", 1);
		
		if(PlayerPrefs.GetInt("music") != 0)	checkbox.isChecked = true;
		else									checkbox.isChecked = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnActivate(bool state)
	{
		// Ignores activations that arrive before Start has found the checkbox.
		if(!checkbox)										return;
		
		int iState = state ? 1 : 0; 
		PlayerPrefs.SetInt("music", iState);
		
		GameObject.Find("_Game").SendMessage("musicMuteChanged", state);
	}
}
