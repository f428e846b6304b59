/*
 * Moves the camera between node transforms. setNewNode records the previous target, resets a timer
 * and shows or hides each node's NodeData.show object, while Update interpolates for one second
 * and then snaps.
 */
using UnityEngine;

public class CamLerp : MonoBehaviour {
	
	private Transform oldNode = null;
	public Transform newNode = null;
	
	/// <summary>
	/// Starting at 1 makes Update snap to newNode until the first setNewNode, so the null oldNode
	/// is never read.
	/// </summary>
	private float timeSinceChangeNode = 1;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		timeSinceChangeNode += Time.deltaTime;
		
		if(timeSinceChangeNode < 1)
		{
			transform.position = Vector3.Slerp(oldNode.position, newNode.position, timeSinceChangeNode);
			transform.rotation = Quaternion.Slerp(oldNode.rotation, newNode.rotation, timeSinceChangeNode);
		}
		else
		{
			transform.position = newNode.position;
			transform.rotation = newNode.rotation;
		}
	}
	
	public void setNewNode(Transform node)
	{
		// newNode must already be assigned, since it becomes oldNode and is read below.
		oldNode = newNode;
		newNode = node;
		timeSinceChangeNode = 0;
		
		NodeData nd = newNode.GetComponent<NodeData>();
		if(nd && nd.show)
		{
			nd.show.gameObject.SetActiveRecursively(true);
			GameScript.s_Game.updateTrialMode();
		}
		nd = oldNode.GetComponent<NodeData>();
		if(nd && nd.show)
		{
			nd.show.gameObject.SetActiveRecursively(false);
		}
	}
}
