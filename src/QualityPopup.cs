/*
 * Binds the quality popup: quality1 holds the label the player picked, quality2 the concrete level
 * derived from it, and each change is sent to the _Quality object.
 */
using UnityEngine;

public class QualityPopup : MonoBehaviour {
	UIPopupList popup;
	
	float timeAlive;
	
	// Use this for initialization
	void Start () {
		if(!PlayerPrefs.HasKey("quality1")){
			PlayerPrefs.SetString("quality1", "Auto");
			string s;
			if(SystemInfo.graphicsShaderLevel > 25)		s = "Highest";
			else										s = "Medium";
			s = "High";
			PlayerPrefs.SetString("quality2", s);
		}
		
		popup = GetComponent<UIPopupList>();
		popup.selection = PlayerPrefs.GetString("quality1");
	}
	
	// Update is called once per frame
	void Update () {
		timeAlive += Time.deltaTime;
	}

	public void OnSelectionChange(string str)
	{
		// Ignores selections in the first half second, such as one raised while Start sets the
		// initial selection.
		if(!popup || timeAlive < 0.5f)										return;
		
		PlayerPrefs.SetString("quality1", str);
		PlayerPrefs.Save();
		if(str == "Auto")
		{
			if(SystemInfo.graphicsShaderLevel > 25)		str = "Highest";
			else										str = "Medium";
			str = "High";
		}
		PlayerPrefs.SetString("quality2", str);
		GameObject.Find("_Quality").SendMessage("updateQualitySettings");
	}
}
