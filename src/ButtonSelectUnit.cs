/*
 * Drives one unit button in a selection bar. init sets its lock state and its cost text. A click
 * either makes its unit type and level active in GameScript and lights this button's glow, or asks
 * to unlock its unitId.
 */
using UnityEngine;

public class ButtonSelectUnit : MonoBehaviour {
	
	public string unitType;
	public int level = 1;
	private int unitId;
	public Transform glow;
	public UISprite heroIcon;
	public UILabel costLabel;
	public UISprite icon;
	
	public UISprite lockedIcon;
	private bool unlocked;
	
	// Use this for initialization
	void Start () {
		if(GameScript.whichGame == GameScript.WhichGame.PvA)
		{
			unlocked = true;
			unitId = 0;
			return;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void init(float cost, bool hero, bool unlockedL, int unitIdL, int unlockCost)
	{
		if(GameScript.whichGame == GameScript.WhichGame.PvA)
		{
			unlocked = true;
			unitId = 0;
			return;
		}
		
		// Without a lockedIcon the button keeps its defaults, so outside PvA it stays locked with
		// unitId 0.
		if(lockedIcon == null) return;
		
		unitId = unitIdL;
		unlocked = unlockedL;
		lockedIcon.gameObject.SetActive(!unlocked);
		try{
		if(unlocked)
		{
			// "{0:0}" rounds to a whole number, so a cost of 12.6 shows as "13"; a locked button
			// shows its unlock price in yellow instead.
			costLabel.text = string.Format("{0:0}", cost);
			costLabel.color = Color.white;
		}
		else
		{
			costLabel.text = string.Format("{0:0}", unlockCost);
			costLabel.color = Color.yellow;
		}
		
		if(hero)	heroIcon.gameObject.SetActive(true);
		else		heroIcon.gameObject.SetActive(false);
		}catch{};
	}
	
	public void hideGlow() { if(glow) glow.gameObject.SetActive(false); }
	
	private void OnClick() {
		if(unlocked)
		{
			GameScript.s_Game.deselectAllUnitsResetShadow();
			GameScript.s_Game.SendMessage("setActiveUnitType", unitType);
			GameScript.s_Game.SendMessage("setActiveUnitLevel", level);
			// The broadcast also reaches this button, so its own glow has to be re-enabled after
			// it, not before.
			transform.parent.BroadcastMessage("hideGlow", SendMessageOptions.DontRequireReceiver);
			if(glow) glow.gameObject.SetActive(true);
		}
		else
		{
			GameScript.s_Game.SendMessage("unlockUnit", unitId);
		}
	}
}
