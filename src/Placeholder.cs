/*
 * A tappable cell marker that forwards presses to the playable piece on the same grid cell and
 * plays blink effects. A press gives a short squash animation and a sound, then triggers that
 * piece's TriggerOnClick. When blinking is set, it listens for movement and win events, and the
 * win blink runs as a wave across the board. The hint methods fade a second renderer in and out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Placeholder : MonoBehaviour, IPointerDownHandler {

	public GridAwareHolder gah;
	public Renderer rndr;
	public Renderer blinkRndr;
	public GameObject bulletPrefab;
	
	public bool blinking = true;
	public bool hintBlink = false;
	
	private bool mouseDown = false;
	private bool triggered = false;
	private TriggerOnClick trigger;
	
	private Tween transformMoveTween = null;
	private Tween transformRotateTween = null;
	private Tween wallMoveTween = null;
	private Tween wallRotateTween = null;
	
	void Awake() {
		if(blinking || hintBlink) {
			// Start the blink overlay fully transparent so it shows only when faded in.
			blinkRndr.material.color = Util.Color(blinkRndr.material.color, 0f);
		}
	}
	
	// Use this for initialization
	void Start () {
		if(blinking) {
			
			Eventz.OnPrepareMovement.Observer += () => {
				StartCoroutine(SimpleBlink());
			};
			
			Eventz.OnPrepareWonAnimation.Observer += () => {
				StartCoroutine(Blink());
			};
		}
	}
	
	public void OnPointerDown(PointerEventData eventData) {
		// Both scale steps are computed from the scale at press time, so the 20% shrink and the
		// regrow cancel out.
		DOTween.Sequence()
			.Append(transform.DOBlendableScaleBy(transform.localScale * -0.2f, 0.1f).SetEase(Ease.OutSine))
			.Append(transform.DOBlendableScaleBy(transform.localScale * 0.2f, 0.2f).SetEase(Ease.OutSine));
		
		AudioClips.PlayTriggerClip();
		
		GameManager.currentBoard.gridAwareHolders.ForEach((gah) => {
			if(gah.isPlayable && !gah.ga.dead && !gah.isWall && gah.ga.x == this.gah.x && gah.ga.y == this.gah.y) {
				mouseDown = true;
				trigger = gah.GetComponent<TriggerOnClick>();
				triggered = true;
				trigger.Trigger();
				mouseDown = false;
			}
		});
	}
	
	public void OnMouseExit() {
		if(mouseDown) {
			mouseDown = false;
		}
	}
	
	private IEnumerator SimpleBlink() {
		if(triggered) {
			triggered = false;
			yield return new WaitForSeconds(0f);
		}
	}
	
	private IEnumerator Blink() {
		// Lower and further right cells wait longer: height 8, y 2, x 3 gives (8-2)*0.03 + 3*0.03
		// = 0.27 s.
		float delay = (GameManager.currentBoard.mine.config.height - transform.localPosition.y) * 0.03f;
		delay += transform.localPosition.x * 0.03f;
		yield return new WaitForSeconds(delay);
		
		DOTween.Sequence()
			.Append(rndr.material.DOFade(1f, 0.01f).SetEase(Ease.OutSine))
			.Append(rndr.material.DOFade(0f, 0.04f).SetEase(Ease.InSine));
		
		DOTween.Sequence()
			.Append(transform.DOBlendableScaleBy(transform.localScale * 0.1f, 0.01f).SetEase(Ease.OutSine))
			.Append(transform.DOBlendableScaleBy(transform.localScale * -0.1f, 1f).SetEase(Ease.OutSine));

	}
	
	
	public void HintBlink(){
		// Flashes to full opacity, then settles at 20% alpha until reset.
		DOTween.Sequence()
			.Append(blinkRndr.material.DOFade(1f, 0.01f).SetEase(Ease.Linear))
			.Append(blinkRndr.material.DOFade(0.2f, 0.5f).SetEase(Ease.OutSine));
	}
	
	public void ResetHintBlink(){
		blinkRndr.material.DOFade(0f, 0.25f).SetEase(Ease.OutSine);
	}
	
	public void ResetHintBlinkNow(){
		blinkRndr.material.DOFade(0f, 0.05f).SetEase(Ease.OutSine);
	}
}
