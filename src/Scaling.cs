/*
 * Keeps the object 20 units right of its place until the loading screen fades out. Then, after 0.1
 * s, it shrinks the object to 1/100 scale at the world origin and moves and grows it back in 0.2
 * s.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Scaling : MonoBehaviour {

	private float delay = 0.1f;
	private float duration = 0.2f;

	// Use this for initialization
	void Start () {
		transform.position += (Vector3.right * 20f);
		
		Eventz.OnLoadingsScreenFadedOut.Observer += () => {
			StartCoroutine(ComeIn());
		};
	}

	private IEnumerator ComeIn() {
		yield return new WaitForSeconds(delay);
		transform.localScale = transform.localScale / 100f;
		
		Vector3 targetPos = transform.position - (Vector3.right * 20f);
		transform.position = new Vector3(0f, 0f, transform.position.z);
		
		transform.DOMove(targetPos, duration).SetEase(Ease.OutSine);
		transform.DOScale(transform.localScale * 100f, duration);
	}
	
	private static float OutBackCubic(float t, float d, float overshootOrAmplitude, float period) {
		float ts = (t /= d) * t;
		float tc = ts * t;
		
		// Maps normalized time to eased progress: t = 0 gives 0 and t = 1 gives 9 - 33 + 47 - 32 +
		// 10 = 1.
		return 1*(9*tc*ts + -33*ts*ts + 47*tc + -32*ts + 10*t);
	}
}
