// Stand-in for Vectrosity's VectorLine: keeps the line's points, width and colour; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity {
	public enum LineType { Continuous }
	public enum Joins { Fill }

	public class VectorCanvas {
		public int sortingOrder;
	}

	public class VectorLine {
		public static VectorCanvas canvas = new VectorCanvas();

		public string name;
		public List<Vector3> points3;
		public bool smoothWidth, smoothColor;
		public float width;
		public Color color = Color.white;

		public VectorLine(string name, List<Vector3> points, object texture, float width, LineType lineType, Joins joins) {
			this.name = name;
			points3 = points;
			this.width = width;
		}

		public void SetColor(Color color) => this.color = color;
		public void SetWidth(float width) => this.width = width;

		/// <summary>segments + 1 points on a circle around origin, in the plane facing up.</summary>
		public void MakeCircle(Vector3 origin, Vector3 up, float radius, int segments) {
			points3.Clear();
			for (int i = 0; i <= segments; i++) {
				float a = i * 2f * Mathf.PI / segments;
				points3.Add(origin + new Vector3(Mathf.Cos(a) * radius, Mathf.Sin(a) * radius, 0));
			}
		}

		public void Draw() { }

		public static void Destroy(ref VectorLine line) => line = null;
	}
}
