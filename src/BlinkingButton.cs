/*
 * Loops a shine effect on a sprite. After delay it sweeps the material's _BlinkX from 1.1 to -1.1,
 * gives a short scale pulse and an optional double flash of _FullBlink, then pauses for
 * loopingDelay. BlinkOnce stops after one pass.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BlinkingButton : MonoBehaviour {

	public float delay;
	public float loopingDelay = 1.5f;
	
	public bool startActive = true;
	public bool pulsing = true;
	public bool fullBlink = true;
	
	private SpriteRenderer rndr;
	
	private bool on;
	private bool once;
	
	void Start(){
		rndr = GetComponent<SpriteRenderer> ();

		if (startActive) {
			on = true;
			Blink();
		}
	}
	
	public void Blink(){
		on = true;
		StartCoroutine (_Blink ());
	}

	public void BlinkOnce(){
		on = true;
		once = true;
		StartCoroutine (_Blink ());
	}
	
	private IEnumerator _Blink() {
		
		yield return new WaitForSeconds(delay);
		
		// With the defaults, one pass takes 0.05 + 0.02 + 0.33 + 0.12 + 1.5 = 2.02 seconds.
		while(on){
			
			rndr.material.DOFloat(1.1f, "_BlinkX", 0);
			rndr.material.DOFloat(-1.1f, "_BlinkX", 0.4f).SetEase(Ease.Linear);

			yield return new WaitForSeconds(0.05f);

			if(pulsing){
				// Blendable relative scales add up, so the later -0.2 brings the size back to
				// where it was.
				rndr.transform.DOBlendableScaleBy(new Vector3(0.2f, 0.2f), 0.02f);
			}
			
			yield return new WaitForSeconds(0.02f);
			
			if(pulsing){
				rndr.transform.DOBlendableScaleBy(new Vector3(-0.2f, -0.2f), 0.3f);
			}
			
			yield return new WaitForSeconds(0.33f);			
			
			if(fullBlink){
				rndr.material.DOFloat(1, "_FullBlink", 0);
				yield return new WaitForSeconds(0.04f);
				rndr.material.DOFloat(0, "_FullBlink", 0);
				yield return new WaitForSeconds(0.04f);
				rndr.material.DOFloat(1, "_FullBlink", 0);
				yield return new WaitForSeconds(0.04f);
				rndr.material.DOFloat(0, "_FullBlink", 0);
			}
			
			yield return new WaitForSeconds(loopingDelay);		
			
			if (once) {
				once = false;
				on = false;
				break;
			}
		}
	}
}
