/*
 * Builds a level-select panel once, after GameScript.s_Game exists. Children named "1" to "40" up
 * to the stored unlocked count for levelPrefix become enabled, numbered buttons, and those beyond
 * it become disabled "?" buttons. With the new difficulty system, each unlocked level also gets a
 * row of five markers.
 */
using UnityEngine;

public class WorldPanel : MonoBehaviour {
	
	public string levelPrefix;
	private bool initialized;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!initialized && GameScript.s_Game)
		{
			initialized = true;
			int levelsUnlocked;
			if(PlayerPrefs.HasKey("levelsUnlocked" + levelPrefix))		levelsUnlocked = PlayerPrefs.GetInt("levelsUnlocked" + levelPrefix);
			else														levelsUnlocked = 1;
			// Level 1 always stays open, whether the key is missing or holds 0 or less.
			if(levelsUnlocked < 1)
				levelsUnlocked = 1;
			
			GameObject pObj = gameObject.GetComponent<UIPanel>().gameObject;
			for(int i = 1; i < 41; i++)
			{
				Transform trans = transform.Find(i.ToString());
				if(trans)
				{
					GameObject obj = trans.gameObject;
					if(i <= levelsUnlocked)
					{
						obj.GetComponent<UIButton>().isEnabled = true;
						UILabel label = obj.transform.Find("Label").GetComponent<UILabel>();
						label.text = i.ToString();
						
						if(GameScript.s_Game.useNewDifficulty)
						{
							// With the prefix "first" and level 3, the key is "difBeatenfirst3".
							string s = string.Format("difBeaten{0:0}{1:0}", levelPrefix, i);
							int numEasiest = PlayerPrefs.GetInt(s, 0);
							
							for(int j = 0; j < 5; j++)
							{
								GameObject child = NGUITools.AddChild(pObj, GameScript.s_Game.uiLevelBeatenPrefab);
								child.transform.localPosition = new Vector3(-22.0f + obj.transform.localPosition.x + j * 11.0f, 
																		   obj.transform.localPosition.y - 36.0f, 
																		   obj.transform.localPosition.z);
								child.transform.localScale = new Vector3(13, 23, 17);
								// Markers sit 11 units apart, from 22 left to 22 right of the
								// button and 36 below it; a count of 2 colours two green and three
								// grey.
								if(numEasiest > j)	child.GetComponent<UISprite>().color = Color.green;
								else				child.GetComponent<UISprite>().color = Color.grey;
							}
						}
					}
					else
					{
						obj.GetComponent<UIButton>().isEnabled = false;
						UILabel label = obj.transform.Find("Label").GetComponent<UILabel>();
						label.text = "?";
						// Scaling to zero hides the "?" without removing the label.
						label.transform.localScale = new Vector3(0, 0, 0);
					}
				}
			}
		}
	}
}
