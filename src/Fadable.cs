/*
 * Fades the material alpha of a set of renderers in or out with DOTween, activating their objects
 * before a fade-in and deactivating them once a fade-out completes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Fadable : MonoBehaviour {

	public List<Renderer> rndrs;
	public bool fadeInAtStart = false;

	void Start() {
		if (fadeInAtStart) {
			foreach (Renderer rndr in rndrs) {
				rndr.material.color = Util.Color(rndr.material.color, 0f);
				rndr.material.DOFade (1f, 0.45f).SetEase (Ease.OutSine);
			}
		}
	}

	public void FadeIn(float duration) {
		foreach (Renderer rndr in rndrs) {
			rndr.gameObject.SetActive (true);
			rndr.material.DOFade (1f, duration).SetEase (Ease.OutSine);
		}
	}

	public void FadeOut(float duration) {
		foreach (Renderer rndr in rndrs) {
			// A per-iteration copy so each completion callback deactivates its own renderer.
			Renderer fadingRndr = rndr;
			rndr.material.DOFade (0f, duration).SetEase (Ease.OutSine).OnComplete (() => {
				fadingRndr.gameObject.SetActive(false);
			});
		}
	}
}
