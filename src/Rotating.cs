/*
 * Spins the object each frame by the given degrees per second around its local x, y and z axes.
 */
using UnityEngine;

public class Rotating : MonoBehaviour {

	public float xDegreePerSecond;
	public float yDegreePerSecond;
	public float degreePerSecond;
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(xDegreePerSecond * Time.deltaTime, yDegreePerSecond * Time.deltaTime, degreePerSecond * Time.deltaTime);
	}
}
