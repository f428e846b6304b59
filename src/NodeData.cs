using UnityEngine;

/// <summary>
/// Marks a camera node; show is enabled while the camera targets it.
/// </summary>
public class NodeData : MonoBehaviour {
	
	public Transform show = null;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
