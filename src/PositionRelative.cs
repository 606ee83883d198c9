/*
 * At start, places the object at a viewport point converted to world space plus pos, keeping its
 * own z.
 */
using UnityEngine;

public class PositionRelative : MonoBehaviour {

	public Vector3 pos;
	public Vector3 relativeTo;

	void Start () {
		Vector3 relativePos = Camera.main.ViewportToWorldPoint(relativeTo) + pos;
		relativePos.z = transform.localPosition.z;
		transform.localPosition = relativePos;
	}
}
