// Stands in for the NGUI UI library (widgets, panels, popup, checkbox, NGUITools): a plain stand-in written from src/'s calls; it draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour {
	public int maximumHeight;
}

public class UIPanel : MonoBehaviour { }

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget { }

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
}

public class UIAnchor : MonoBehaviour {
	public Vector2 relativeOffset;
}

public class UIPopupList : MonoBehaviour {
	public List<string> items = new List<string>();
	string mSelection;

	// Setting the choice tells the object's scripts through OnSelectionChange.
	public string selection {
		get { return mSelection; }
		set { mSelection = value; gameObject.SendMessage("OnSelectionChange", value, SendMessageOptions.DontRequireReceiver); }
	}
}

public class UICheckbox : MonoBehaviour {
	bool mChecked;

	// Setting the state tells the object's scripts through OnActivate.
	public bool isChecked {
		get { return mChecked; }
		set { mChecked = value; gameObject.SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver); }
	}
}

public static class NGUITools {
	// An instantiated copy of prefab under parent, at its origin, unscaled, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}

// A button's message: a click sends functionName to target.
public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick() {
		if (target) target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}

// A button that shows (state true) or hides target on a click.
public class UIButtonActivate : MonoBehaviour {
	public GameObject target;
	public bool state = true;

	void OnClick() {
		if (target) target.SetActive(state);
	}
}
