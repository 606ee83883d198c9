/*
 * Builds a torus mesh on the attached MeshFilter in Start. It uses 65 rings of 19 vertices around
 * the y axis, with the radii taken from the component. Vertices, normals, UVs and triangles are
 * filled in separate passes that share the index j + i*(innerSteps+1). The last ring and the last
 * vertex of each ring repeat the first positions, so the UVs can reach 1 without wrapping.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class Torus : MonoBehaviour {
	public float outerRadius;
	public float innerRadius;

	void Start(){
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter.mesh;
		mesh.Clear();

		int outerSteps = 64;
		int innerSteps = 18;

		// 65 × 19 = 1235 vertices. The extra ring and the extra column duplicate the starting
		// positions.
		Vector3 [] vertices = new Vector3[(outerSteps + 1) * (innerSteps + 1)];

		float _2pi = Mathf.PI * 2.0f;
		for (int i = 0; i <= outerSteps; i++){
			int x = i == outerSteps? 0: i;

			float outerAngle = ((float)x / outerSteps) * _2pi;
			Vector3 proximalPoint = new Vector3(Mathf.Cos(outerAngle) * outerRadius, 
				0.0f, Mathf.Sin(outerAngle) * outerRadius);

			for (int j = 0; j <= innerSteps; j++){
				int y = j == innerSteps? 0 : j;

				float innerAngle = ((float)y / innerSteps) * _2pi;
				// The tube circle is laid out in the xy plane, then turned about y by -outerAngle
				// so its x direction points outward from the ring center at proximalPoint.
				Vector3 distalPoint = Quaternion.AngleAxis((float)-outerAngle * Mathf.Rad2Deg, Vector3.up) * new Vector3(Mathf.Sin(innerAngle) * innerRadius,
					Mathf.Cos(innerAngle) * innerRadius,
					0.0f);

				vertices[j + (i * (innerSteps + 1))] =  proximalPoint + distalPoint;
			}
		}

		Vector3 [] normals = new Vector3[vertices.Length];
		for (int i = 0; i <= outerSteps; i++){
			int x = i == outerSteps? 0: i;
			float outerAngle = ((float)x / outerSteps) * _2pi;

			Vector3 proximalPoint = new Vector3(Mathf.Cos(outerAngle) * outerRadius, 
				0.0f, Mathf.Sin(outerAngle) * outerRadius);

			for (int j = 0; j <= innerSteps; j++){
				// Each normal points from the tube center, proximalPoint, to the vertex, which is
				// the outward surface direction of a torus.
				normals[j + (i * (innerSteps + 1))] = (vertices[j + (i * (innerSteps + 1))] - proximalPoint).normalized;
			}
		}

		Vector2 [] uvs = new Vector2[vertices.Length];
		for (int i = 0; i <= outerSteps; i++){
			for (int j = 0; j <= innerSteps; j++){
				// u runs from 0 to 1 around the ring and v from 0 to 1 around the tube. The
				// duplicated last ring gets u = 1 instead of repeating 0.
				uvs[j + (i * (innerSteps + 1))] = new Vector2((float)i / outerSteps, (float)j / innerSteps);
			}
		}

		int nVertices = vertices.Length;
		// 1235 × 2 = 2470 triangles are reserved, which is 7410 indices.
		int nTriangles = nVertices * 2;
		int triangleVertices = nTriangles * 3;

		int [] triangles = new int[triangleVertices];

		int trianglesPtr = 0;
		for (int i = 0; i <= outerSteps; i++){
			for (int j = 0; j <= innerSteps - 1; j++){
				int vertex = j + (i * (innerSteps + 1));
				// nextRing is the same j on the following ring and wraps to ring 0 after the last
				// ring. For example, i = 2, j = 5 gives vertex 43 and nextRing 62.
				int nextRing = j + (i < outerSteps? (i + 1) * (innerSteps + 1) : 0);

				// With these sizes the loop writes at most 7020 of the 7410 slots, so this guard
				// does not skip any quad.
				if (trianglesPtr >= (triangles.Length - 6)){
					continue;
				}

				triangles[trianglesPtr++] = vertex;
				triangles[trianglesPtr++] = nextRing;
				triangles[trianglesPtr++] = nextRing + 1;

				triangles[trianglesPtr++] = vertex;
				triangles[trianglesPtr++] = nextRing + 1;
				triangles[trianglesPtr++] = vertex + 1;
			}
		}

		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.triangles = triangles;

		// Bounds are recomputed because the vertex positions were replaced.
		mesh.RecalculateBounds();
	}
}
