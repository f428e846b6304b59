// Stands in for the iTween tweening library (Hash, MoveTo): a plain stand-in written from src/'s calls; it moves at a steady speed, with no easing, delay or loops.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	Vector3 target;
	float speed;
	string oncomplete;
	object oncompleteparams;
	GameObject oncompletetarget;

	// "key", value, "key", value … as a table.
	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	// Moves target toward x, y, z (missing ones keep their value) at "speed" units per game second,
	// then sends "oncomplete" with "oncompleteparams" to "oncompletetarget" (default: target itself).
	public static void MoveTo(GameObject target, Hashtable args) {
		Vector3 p = target.transform.position;
		iTween tween = target.AddComponent<iTween>();
		tween.target = new Vector3(get(args, "x", p.x), get(args, "y", p.y), get(args, "z", p.z));
		tween.speed = get(args, "speed", 1);
		tween.oncomplete = (string)args["oncomplete"];
		tween.oncompleteparams = args["oncompleteparams"];
		tween.oncompletetarget = args["oncompletetarget"] as GameObject ?? target;
	}

	static float get(Hashtable args, string key, float fallback) {
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;
	}

	void Update() {
		Vector3 p = transform.position;
		Vector3 toTarget = target - p;
		float step = speed * Time.deltaTime;
		if (toTarget.magnitude > step) {
			transform.position = p + toTarget.normalized * step;
			return;
		}
		transform.position = target;
		Destroy(this);
		if (oncomplete != null && oncompletetarget)
			oncompletetarget.SendMessage(oncomplete, oncompleteparams);
	}
}
