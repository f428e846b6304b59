using UnityEngine;

// the big cannon's shot: the ship it flies at
public class CannonBallSpecial : MonoBehaviour {
	
	public Transform target;
}
