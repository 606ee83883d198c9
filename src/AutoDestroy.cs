/*
 * Destroys its GameObject delay seconds after Start runs.
 */
using UnityEngine;

public class AutoDestroy: MonoBehaviour {

	public float delay;

	void Start() {
		Destroy (gameObject, delay);
	}
}
