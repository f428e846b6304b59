using UnityEngine;

public class ButtonSetBalanced : MonoBehaviour {
	
	public UIRoot uiRoot;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Stores Balanced difficulty, closes the prompt and resumes the game.
	/// </summary>
	private void OnClick () {
		PlayerPrefs.SetString("difficulty", "Balanced");
		uiRoot.gameObject.SetActive(false);
		Time.timeScale = 1;
	}
}
