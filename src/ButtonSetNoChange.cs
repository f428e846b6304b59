using UnityEngine;

public class ButtonSetNoChange : MonoBehaviour {
	
	public UIRoot uiRoot;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Closes the prompt and resumes the game without changing difficulty.
	/// </summary>
	private void OnClick () {
		uiRoot.gameObject.SetActive(false);
		Time.timeScale = 1;
	}
}
