using UnityEngine;

public class SetLevelThemeMaterial : MonoBehaviour {
	
	public Material[] themeMaterials;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// The theme value indexes themeMaterials, which must have an entry for every theme.
	/// </summary>
	public void setLevelThemeMsg(GameScript.LevelTheme levelTheme)
	{
		gameObject.renderer.material = themeMaterials[(int)levelTheme];
	}
}
