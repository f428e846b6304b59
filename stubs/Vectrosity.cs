// Stands in for the Vectrosity line-drawing library (VectorLine): a plain stand-in written from src/'s calls; it keeps its points and draws nothing.
using UnityEngine;

namespace Vectrosity {
	public class VectorLine {
		public Color color;
		public Vector2[] points2;
		public float lineWidth = 1;
		public bool active = true;

		public static VectorLine SetLine(Color color, params Vector2[] points) {
			VectorLine line = new VectorLine();
			line.color = color;
			line.points2 = points;
			return line;
		}

		public void Draw() { }
	}
}
