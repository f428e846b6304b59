using UnityEngine;
using System.Globalization;

// Loads a level's layout from Resources/Levels/NAME and dumps the current one to the log, as
// (tags and text only, for TinyXmlReader):
// <level><xRange>20</xRange><zMax>70</zMax><hint>text</hint>
// <object><prefab>Factory</prefab><x>0</x><z>35</z><team>0</team><level>1</level></object>...</level>
public class LevelLoader : MonoBehaviour {
	
	public static LevelLoader s_levelLoader = null;
	
	// structure prefabs, found by name
	public Transform[] prefabs;
	
	void Awake () {
		s_levelLoader = this;
	}
	
	// GameScript's conf once it has one, else the scene's "_Conf"
	LevelConf getConf() {
		if(GameScript.s_Game && GameScript.s_Game.conf)	return GameScript.s_Game.conf;
		return GameObject.Find("_Conf").GetComponent<LevelConf>();
	}
	
	Transform getLevels() {
		GameObject levels = GameObject.Find("Levels");
		if(!levels)	levels = new GameObject("Levels");
		return levels.transform;
	}
	
	public void readLevelFile(string name) {
		TextAsset asset = (TextAsset)Resources.Load("Levels/" + name);
		if(asset == null)
		{
			Debug.LogError("Level file not found: Levels/" + name);
			return;
		}
		
		LevelConf conf = getConf();
		Transform levels = getLevels();
		TinyXmlReader reader = new TinyXmlReader(asset.text);
		while(reader.Read())
		{
			if(!reader.isOpeningTag)	continue;
			if(reader.tagName == "xRange")			conf.xRange = float.Parse(reader.content, CultureInfo.InvariantCulture);
			else if(reader.tagName == "zMax")		conf.zMax = float.Parse(reader.content, CultureInfo.InvariantCulture);
			else if(reader.tagName == "hint")		conf.hint = reader.content;
			else if(reader.tagName == "object")		readObject(reader, levels, name);
		}
	}
	
	// reads one object's fields up to </object>, then places it
	void readObject(TinyXmlReader reader, Transform levels, string name) {
		string prefabName = "";
		float x = 0, z = 0;
		int team = 0, level = 1;
		while(reader.Read("object"))
		{
			if(!reader.isOpeningTag)	continue;
			string s = reader.content;
			if(reader.tagName == "prefab")		prefabName = s;
			else if(reader.tagName == "x")		x = float.Parse(s, CultureInfo.InvariantCulture);
			else if(reader.tagName == "z")		z = float.Parse(s, CultureInfo.InvariantCulture);
			else if(reader.tagName == "team")	team = int.Parse(s);
			else if(reader.tagName == "level")	level = int.Parse(s);
		}
		
		Transform prefab = null;
		foreach(Transform p in prefabs)
		{
			if(p && p.name == prefabName)	prefab = p;
		}
		if(!prefab)
		{
			Debug.LogError("Level " + name + ": no prefab " + prefabName);
			return;
		}
		
		Transform obj = (Transform)Instantiate(prefab, new Vector3(x, prefab.position.y, z), prefab.rotation);
		obj.name = prefab.name;
		obj.parent = levels;
		obj.gameObject.BroadcastMessage("setTeam", team, SendMessageOptions.DontRequireReceiver);
		obj.gameObject.BroadcastMessage("setLevel", level, SendMessageOptions.DontRequireReceiver);
	}
	
	// prints the level as it stands, in the file format, for copying into a level file
	public void saveLevelFile() {
		LevelConf conf = getConf();
		string s = "<level>\n";
		s += "\t<xRange>" + num(conf.xRange) + "</xRange>\n";
		s += "\t<zMax>" + num(conf.zMax) + "</zMax>\n";
		if(conf.hint != "")	s += "\t<hint>" + conf.hint + "</hint>\n";
		
		foreach(Transform obj in getLevels())
		{
			ShipController ctrl = obj.GetComponent<ShipController>();
			GameShip ship = obj.GetComponent<GameShip>();
			if(!ctrl || !ship)	continue;	// not a placed object, e.g. a LevelConf
			s += "\t<object><prefab>" + obj.name + "</prefab><x>" + num(obj.position.x) + "</x><z>" + num(obj.position.z)
				+ "</z><team>" + ship.team + "</team><level>" + ctrl.level + "</level></object>\n";
		}
		s += "</level>";
		Debug.Log(s);
	}
	
	string num(float f) {
		return f.ToString(CultureInfo.InvariantCulture);
	}
}
