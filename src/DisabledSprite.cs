/*
 * Fades the sprite renderer to half opacity or back to full over 0.3 seconds with DOTween;
 * ToggleDisabled waits 0.1 seconds before calling On or Off.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class DisabledSprite : MonoBehaviour {
    public GridAwareHolder        gah;
    public SpriteRenderer         rndr;


	// Use this for initialization
	void Start () {

	}
	
    public void On() {
        rndr.DOFade(0.5f, 0.3f);
    }
    public void Off() {
        rndr.DOFade(1, 0.3f);
    }
    private IEnumerator ToggleDisabled(bool on) {
        yield return new WaitForSeconds(0.1f);

        if (on) {
            On();
        }else {
            Off();
        }
    }
}
