/*
 * Keeps the difficulty popup and the stored difficulty in sync, and adjusts a stored AI scale
 * factor when the player moves between adaptive levels.
 */
using UnityEngine;

public class DifficultyPopup : MonoBehaviour {
	UIPopupList popup;
	
	// Use this for initialization
	void Start () {
		if(!PlayerPrefs.HasKey("difficulty"))
		{
			PlayerPrefs.SetString("difficulty", "Normal (Adaptive)");
			PlayerPrefs.SetString("prevDifficulty", "Normal (Adaptive)");
		}
		if(!PlayerPrefs.HasKey("AIScaleFactor"))
			PlayerPrefs.SetFloat("AIScaleFactor", 0.98f);
		
		popup = GetComponent<UIPopupList>();
		popup.selection = PlayerPrefs.GetString("difficulty");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Maps the balanced labels to 0 and the adaptive ones to 1 through 5; any other string also
	/// gives 0.
	/// </summary>
	public static int getDifficultyNum(string str)
	{
		if(str == "Balanced(Easy)" || str == "Balanced")	return 0;
		if(str == "Easiest (Adaptive)")						return 1;
		if(str == "Easy (Adaptive)")						return 2;
		if(str == "Normal (Adaptive)")						return 3;
		if(str == "Hard (Adaptive)")						return 4;
		if(str == "Harder (Adaptive)")						return 5;
		return 0;
	}
	
	public void OnSelectionChange(string str)
	{
		if(!popup)										return;
		
		// calculate scale change
		int newDifficulty = getDifficultyNum(str);
		string prev = PlayerPrefs.GetString("prevDifficulty");
		int prevDiff = getDifficultyNum(prev);
		// Only a move between two adaptive levels changes the factor, by 0.15 per step: going from
		// Normal (3) to Hard (4) raises 0.98 to 1.13.
		if(prevDiff > 0 && newDifficulty > 0)
		{
			float diff = (float)(newDifficulty) - (float)(prevDiff);
			float scaleFactor = PlayerPrefs.GetFloat("AIScaleFactor");
			scaleFactor += diff * 0.15f;
			Mathf.Clamp(scaleFactor, 80.0f, 150.0f);
			PlayerPrefs.SetFloat("AIScaleFactor", scaleFactor);
		}
		
		PlayerPrefs.SetString("difficulty", str);
		// prevDifficulty keeps the last adaptive choice, so a detour through Balanced is measured
		// from that choice on the return.
		if(newDifficulty > 0)
			PlayerPrefs.SetString("prevDifficulty", str);
		PlayerPrefs.Save();
	}
}
