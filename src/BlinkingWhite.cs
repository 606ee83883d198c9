/*
 * Switches the material's blink value between 1 and 0, either directly or, through Blink, every
 * period seconds.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BlinkingWhite : MonoBehaviour {

	public SpriteRenderer rndr;

	private Material material;

	private bool blinking;
	
	void Awake(){
		// Reading rndr.material gives this renderer its own material instance, so only this sprite
		// is changed.
		material = rndr.material;
	}

	public void Toggle(){
		blinking = !blinking;
		material.SetFloat ("blink", blinking ? 1 : 0);
	}

	public void On(){
		blinking = true;
		material.SetFloat ("blink", blinking ? 1 : 0);
	}
	
	public void Off(){
		blinking = false;
		material.SetFloat ("blink", blinking ? 1 : 0);
	}

	public void Blink(float period){
		StartCoroutine (_Blink (period));
	}

	private IEnumerator _Blink(float period){

		On ();

		while(true){
			yield return new WaitForSeconds(period);
			Toggle ();
		}
	}
}
