using UnityEngine;

// cannon kinds a ship can be given (setCannonType)
public class Cannon {
	
	public enum CannonTypeAiming { veryNarrowCannonball, narrowCannonball }
	
	public enum CannonTypeVisual { cannonball }
}
