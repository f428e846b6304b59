/*
 * Forwards a click as a ButtonYesPressed message to both the parent and the grandparent, at most
 * once per 0.1 real seconds; real time keeps the debounce working while timeScale is 0.
 */
using UnityEngine;

public class ButtonYes : MonoBehaviour {
	
	private float lastClickTime;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnClick() {
		if (Time.realtimeSinceStartup - lastClickTime < 0.1f) return;		
		lastClickTime = Time.realtimeSinceStartup;

		transform.parent.gameObject.SendMessage("ButtonYesPressed", SendMessageOptions.DontRequireReceiver);
		transform.parent.parent.gameObject.SendMessage("ButtonYesPressed", SendMessageOptions.DontRequireReceiver);
    }
}
