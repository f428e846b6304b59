using UnityEngine;

// Moves the menu camera forward to its node; backAction is the way back from there.
public class ButtonCamNode : MonoBehaviour {
	
	public Transform node;
	public GameScript.BackButtonAction backAction;
	
	private void OnClick() {
		GameObject.Find("Main Camera").GetComponent<CamLerp>().setNewNode(node);
		GameScript.backButtonAction = backAction;
	}
}
