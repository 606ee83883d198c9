/*
 * Grows the object from zero toward targetScale times its starting scale.
 */
using UnityEngine;

public class PreShootExplosion : MonoBehaviour {

	public float targetScale;
	public float duration;
	
	private Vector3 targetScaleV;
	
	// Use this for initialization
	void Start () {
		targetScaleV = transform.localScale * targetScale;
		transform.localScale = Vector3.zero;
	}
	
	void Update () {
		// Each frame closes a share of the remaining gap; duration 0.5 at 60 fps closes about
		// 6.7%, so growth eases out.
		transform.localScale = Vector3.Lerp(transform.localScale, targetScaleV, Time.deltaTime / duration * 2f);
	}
}
