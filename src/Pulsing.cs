/*
 * Pulses the object's scale in a repeating loop, started at Start when autoStart is set or by
 * StartPulsing. Each cycle restarts itself by calling Pulse again when it finishes.
 */
using UnityEngine;
using DG.Tweening;

public class Pulsing : MonoBehaviour {

	public bool autoStart;
	
	public float scaleFactor;
	public float halfDuration;
	
	public bool smooth = true;
	
	private Sequence pulsing;
	private Tween step;
	
	// Use this for initialization
	void Start () {
		if(autoStart) {
			StartPulsing();
		}
	}
	
	public void StartPulsing() {
		Pulse();
	}
	
	public void StopPulsing() {
		// Stops the smooth sequence, or the stepped tween that schedules the next pulse.
		pulsing.Kill(false);
		step.Kill(false);
	}

	private void Pulse() {
		if(smooth) {
			// Eases down by scaleFactor of the current scale and back up, each over halfDuration;
			// factor 0.1 on scale 1 goes 0.9, then 1.
			pulsing = DOTween.Sequence()
				.Append(transform.DOBlendableScaleBy(transform.localScale * -scaleFactor, halfDuration).SetEase(Ease.InOutSine))
				.Append(transform.DOBlendableScaleBy(transform.localScale * scaleFactor, halfDuration).SetEase(Ease.InOutSine))
				.AppendCallback(Pulse);
		} else {
			// Stepped mode jumps instantly: down after halfDuration, back up after twice that.
			transform.DOBlendableScaleBy(transform.localScale * -scaleFactor, 0f)
				.SetDelay(halfDuration);
			step = transform.DOBlendableScaleBy(transform.localScale * scaleFactor, 0f)
				.SetDelay(halfDuration * 2f)
				.OnComplete(Pulse);
		}
	}
}
