/*
 * Loops a linear growth on toScale: each cycle resets x and y to 0.5, tweens to that size times
 * scaleFactor over 0.5 s, and restarts when done.
 */
using UnityEngine;
using DG.Tweening;
using static Eventz;

public class WormholeSprite : MonoBehaviour {
	public Transform toScale;
	public float scaleFactor;
	
	void Start () {
		Scale();
	}
	
	void Scale() {
		toScale.localScale = new Vector3(0.5f,0.5f,toScale.localScale.z);
		toScale.DOScale(toScale.localScale*scaleFactor, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		              	{
		              		Scale();
		                });
	}
}
