/*
 * Binds a checkbox to the muted preference and tells the _Game object whenever it changes.
 */
using UnityEngine;

public class MuteCheckbox : MonoBehaviour {
	
	UICheckbox checkbox;
	
	// Use this for initialization
	void Start () {
		checkbox = gameObject.GetComponent<UICheckbox>();
		
		// A missing key reads as 0, so the checkbox starts unchecked.
		if(PlayerPrefs.GetInt("muted") != 0)	checkbox.isChecked = true;
		else									checkbox.isChecked = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnActivate(bool state)
	{
		if(!checkbox)										return;
		
		int iState = state ? 1 : 0; 
		PlayerPrefs.SetInt("muted", iState);
		
		GameObject.Find("_Game").SendMessage("audioMuteChanged", state);
	}
}
