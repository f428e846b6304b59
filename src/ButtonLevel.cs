using UnityEngine;

// A level button "1".."40" of a world panel: starts that level of the panel's world.
public class ButtonLevel : MonoBehaviour {
	
	private void OnClick() {
		PlayerPrefs.SetString("levelPrefix", transform.parent.GetComponent<WorldPanel>().levelPrefix);
		PlayerPrefs.SetInt("levelNum", int.Parse(gameObject.name));
		GameScript.s_Game.loadSceneLoader();
	}
}
