using UnityEngine;
using System.Collections.Generic;

// Base of every unit and structure: what GameScript reads through GameUnit variables.
public class GameUnit : MonoBehaviour {
	// every live unit and structure in the scene (GameShip keeps it)
	public static List<GameShip> mList = new List<GameShip>();

	public int team = 0;	// 0 neutral, 1 the player, 2 the enemy
	public ShipController mCtrl;
	public bool beingCaptured = false;
	public float energyGenRate = 0;
	public Vector2 health;	// x current, y maximum
}
