using UnityEngine;

public class ButtonViewHelp : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnClick() 
	{
		GameScript.OpenURL("http://www.studio.example/PiratesShowdownHelp.php");
	}
}
