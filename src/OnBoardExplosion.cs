/*
 * Grows the object from zero to targetScale while fading its material alpha to zero, both over
 * duration, so it expands and vanishes together.
 */
using UnityEngine;
using DG.Tweening;

public class OnBoardExplosion : MonoBehaviour {

	public float targetScale;
	public float duration;
	
	// Use this for initialization
	void Start () {
		transform.localScale = Vector3.zero;
		transform.DOScale(targetScale, duration).SetEase(Ease.OutSine);
		Color color = GetComponent<Renderer>().material.color;
		color.a = 0f;
		GetComponent<Renderer>().material.DOColor(color, duration).SetEase(Ease.InExpo);
	}
}
