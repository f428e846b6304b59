using UnityEngine;

// Orders the selected units (or all units) to retreat, hold or advance.
public class ButtonOrder : MonoBehaviour {
	
	public Order order;
	
	private void OnClick() {
		GameScript.s_Game.sendOrder(order);
	}
}
