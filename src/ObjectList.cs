using UnityEngine;

/// <summary>
/// The random-level template on "_rand".
/// </summary>
public class ObjectList : MonoBehaviour {
	
	// two shipyards: [0] kept from depth 140, [1] only at depth 210
	public Transform[] shipyards;
	// everything else the generator places or removes
	public Transform[] objs;
}
