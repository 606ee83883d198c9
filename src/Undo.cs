/*
 * Undo or reset button. A press is accepted only when no move, undo or loading is under way. An
 * accepted press plays a sound and pulses the button's scale, then emits OnTriggerUndo and calls
 * GameManager.UndoLastMove with the reset flag. If a glow renderer is set, its material flashes
 * white at the same time.
 */
using UnityEngine;
using static Eventz;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Undo : MonoBehaviour, IPointerDownHandler
{
	public Renderer rndr;
	public bool reset;
    public float pressedScale = 0.6f;
    private Vector3 baseScale;

	void Awake() {
        // The pulse tweens toward this stored size, not the current one, so presses during a pulse
        // cannot shrink the button step by step.
        baseScale = transform.localScale;
		// Glow alpha starts at zero, so the glow stays invisible until a press.
		if ( rndr ) rndr.material.SetFloat ("_TheColorAlpha", 0f);
	}

	public void OnPointerDown (PointerEventData eventData) {
		// If any condition fails, the press is ignored with no sound or effect.
		if ( GameManager.movesInProgress == 0 && !GameManager.undoInProgress && !LoadingIndicator.ON )
		{
            AudioClips.PlayUndoClip();
            
            // Doing undo as internal tween callback so we have pressedScale effect delayed until move restored
            DOTween.Sequence()
                .Append(transform.DOScale(baseScale * pressedScale, 0.1f).SetEase(Ease.OutSine))
                .Append(transform.DOScale(baseScale, 0.1f).SetEase(Ease.OutSine))
                .AppendCallback(delegate {
                    OnTriggerUndo.Emit();
                    GameManager.UndoLastMove(reset);
                });

			// Glow the undo button when Undoing!!
			if ( rndr ) {
				// Saves the tint, then flashes white from alpha 0 to 1 and back over 0.2 s before
				// restoring the saved tint.
				var curColor = rndr.material.GetColor("_TheColor");
				rndr.material.SetColor("_TheColor", Color.white );
				DOTween.Sequence()
					.Append(rndr.material.DOFloat(1f, "_TheColorAlpha", 0.1f))
					.Append(rndr.material.DOFloat(0, "_TheColorAlpha", 0.1f))
					.AppendCallback (() => {
						rndr.material.SetColor("_TheColor", curColor );
				});
			}


		}
	}
}
