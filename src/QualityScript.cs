using UnityEngine;

/// <summary>
/// On "_Quality": the quality level, higher for better (Medium 1, High 2, Highest 3).
/// </summary>
public class QualityScript : MonoBehaviour {
	
	public static int s_qualityNum;
	
	// sent by QualityPopup after it stores "quality2"
	public void updateQualitySettings () {
		string s = PlayerPrefs.GetString("quality2");
		if(s == "Highest")		s_qualityNum = 3;
		else if(s == "High")	s_qualityNum = 2;
		else if(s == "Medium")	s_qualityNum = 1;
	}
}
