using UnityEngine;

// One of the five buttons of the level-start difficulty panel (1 to 5).
public class ButtonSetDifficulty : MonoBehaviour {
	
	public int difficulty;
	
	private void OnClick() {
		GameObject.Find("_Game").SendMessage("setNewDifficulty", difficulty);
	}
}
