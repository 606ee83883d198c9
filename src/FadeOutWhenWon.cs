/*
 * When the won event fires, waits one frame, then shrinks the object to zero scale over 0.3
 * seconds.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FadeOutWhenWon : MonoBehaviour {

	void Start() {
		Eventz.OnWon.Observer += () => {
			StartCoroutine(FadeOut());
		};
	}

	IEnumerator FadeOut() {
		yield return null;
		transform.DOScale(0f, 0.3f).SetEase(Ease.InCubic);
	}
}
