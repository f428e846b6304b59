using UnityEngine;

public class ButtonUnPause : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Resumes at normal speed whatever speed was set before.
	/// </summary>
	private void OnClick() {
		Time.timeScale = 1.0f;
	}
}
