using UnityEngine;

public class DefaultColor : MonoBehaviour {
	public Color color;

	// Use this for initialization
	void Start () {
		// Sets the shader property _TheColor on this renderer's own material instance.
		GetComponent<Renderer>().material.SetColor("_TheColor", color);
	}
}
