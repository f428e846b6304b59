using UnityEngine;

public class ButtonTwitter : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Opens the studio page through the game's own URL helper.
	/// </summary>
	private void OnClick() 
	{
		GameScript.OpenURL("https://twitter.com/ExampleStudio");
	}
}
