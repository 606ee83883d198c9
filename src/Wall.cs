/*
 * Wall piece with a transparent overlay that flashes when OnPrepareWonAnimation fires, staggered
 * by the wall's position. A press pulses its scale and plays a click.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using static Eventz;
using DG.Tweening;

public class Wall : MonoBehaviour, IPointerDownHandler
{
    public Renderer overlayRndr;
    public float pressedScale = 0.85f;

    void Awake() {
        // Alpha is zeroed before Start enables the renderer, so the overlay never shows at full
        // opacity.
        overlayRndr.material.DOFade(0, 0);
    }

    IEnumerator Start() {
        OnPrepareWonAnimation.Observer += () => StartCoroutine (_Blink());
        yield return new WaitForSeconds(0.1f);
        overlayRndr.enabled = true;
    }

    IEnumerator _Blink () {
        // Higher rows and left columns blink first. Example: board height 6, wall at local (2,4):
        // (6-4)*0.03 + 2*0.03 = 0.12 s.
        var delay = (GameManager.currentBoard.mine.config.height - transform.localPosition.y) * 0.03f;
        delay += transform.localPosition.x * 0.03f;
        yield return new WaitForSeconds (delay);
        Blink();
    }

    public void Blink() {
        DOTween.Sequence()
            .Append(overlayRndr.material.DOFade(1, 0.05f).SetEase(Ease.Linear))
            .Append(overlayRndr.material.DOFade(0, 0.1f).SetEase(Ease.OutSine));
    }

    public void OnPointerDown (PointerEventData eventData) {
        // Both tweens use the scale read when the sequence is built, so the second exactly undoes
        // the first.
        DOTween.Sequence()
            .Append(transform.DOBlendableScaleBy(transform.localScale * pressedScale, 0.1f).SetEase(Ease.OutSine))
            .Append(transform.DOBlendableScaleBy(transform.localScale * -pressedScale, 0.1f).SetEase(Ease.OutSine));
        AudioClips.PlayWallClickClip();
    }
}
