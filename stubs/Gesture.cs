// Stands in for the touch-input plug-in (Gesture events, DragInfo, Tap): a plain stand-in written from src/'s calls; the host raises the events.
using UnityEngine;

public class Gesture {
	public delegate void Mouse1UpHandler(Vector2 pos);
	public delegate void DraggingHandler(DragInfo info);
	public static event Mouse1UpHandler onMouse1UpE;
	public static event DraggingHandler onDraggingE;

	// A release at a screen point. A handler's exception is logged, as it would be inside a frame.
	public static void RaiseMouse1Up(Vector2 pos) {
		try { if (onMouse1UpE != null) onMouse1UpE(pos); }
		catch (System.Exception e) { Debug.LogException(e); }
	}

	// A drag: the pointer's position and its movement since the last event, in pixels.
	public static void RaiseDragging(DragInfo info) {
		try { if (onDraggingE != null) onDraggingE(info); }
		catch (System.Exception e) { Debug.LogException(e); }
	}
}

public class DragInfo {
	public Vector2 pos, delta;
	public DragInfo(Vector2 pos, Vector2 delta) { this.pos = pos; this.delta = delta; }
}

public class Tap {
	public Vector2 pos;
}
