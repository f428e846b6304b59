using UnityEngine;

public class ButtonSetAdaptive : MonoBehaviour {
	
	public UIRoot uiRoot;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Stores the adaptive difficulty, closes the prompt and resumes the game.
	/// </summary>
	private void OnClick () {
		PlayerPrefs.SetString("difficulty", "Normal (Adaptive)");
		uiRoot.gameObject.SetActive(false);
		Time.timeScale = 1;
	}
}
