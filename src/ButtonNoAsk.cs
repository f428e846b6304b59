/*
 * Forwards a click as a ButtonNoAskPressed message to both the parent and the grandparent, at most
 * once per 0.1 real seconds, so the handler can sit on either object.
 */
using UnityEngine;

public class ButtonNoAsk : MonoBehaviour {
	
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
		
		transform.parent.gameObject.SendMessage("ButtonNoAskPressed", SendMessageOptions.DontRequireReceiver);
		transform.parent.parent.gameObject.SendMessage("ButtonNoAskPressed", SendMessageOptions.DontRequireReceiver);
	}
}
