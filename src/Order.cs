using UnityEngine;

// orders for units: retreat, hold position or advance
public enum Order { retreat, hold, advance }
