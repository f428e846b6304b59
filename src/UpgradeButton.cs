using UnityEngine;

// the type of GameScript's selectedUpgradeButton
public class UpgradeButton : MonoBehaviour {
}
