/*
 * Each frame eases scale toward targetScale times the start scale; duration 1 at 60 fps closes
 * about 3% of the gap per frame.
 */
using UnityEngine;
using DG.Tweening;

public class BlackHoleImplosion : MonoBehaviour {

	public float targetScale;
	public float duration;
	private Vector3 targetScaleV;

	void Start() {
		targetScaleV = (transform.localScale * targetScale);
	}
	
	void Update() {
		transform.localScale = Vector3.Lerp(transform.localScale, targetScaleV, (Time.deltaTime / duration) * 2);
	}
}
