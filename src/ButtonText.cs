/*
 * Gives a text button a press bounce, on either pointer down or click, chosen by onClick. The
 * inProgress flag blocks a new press until a sequence finishes. Click bounces are also skipped
 * while ScrollHandler reports scrolling.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonText : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    
    public Transform toScaleOrSelf;
    public List<TextMesh> texts;
    public float pressedScale = 0.85f;
    
    /// <summary>
    /// When true, bouncing happens on click rather than on pointer down, so a drag that turns into
    /// a scroll does not bounce.
    /// </summary>
    public bool onClick;

    private bool inProgress;
    
    private Vector3 baseScale;
    
    void Awake () {
        if (!toScaleOrSelf)  { 
            this.toScaleOrSelf = transform;
        }
        baseScale = toScaleOrSelf.localScale;
    }

    public void OnPointerDown (PointerEventData eventData)
    {
        // Pointer down does nothing in click mode, while a bounce runs, or while either loading
        // overlay is showing.
        if (onClick || inProgress || LoadingScreen.ON || LoadingIndicator.ON)
            return;
        
        // One sequence is started per entry in texts, all on the same transform, so an empty list
        // never animates and sets no guard that a sequence would clear.
        inProgress = texts.Count > 0;
        texts.ForEach(text => {
            inProgress = true;
            DOTween.Sequence()
            .Append(toScaleOrSelf.DOScale(baseScale * pressedScale, 0.1f).SetEase(Ease.OutSine))
            .Append(toScaleOrSelf.DOScale(baseScale, 0.1f).SetEase(Ease.OutSine))
            .AppendCallback(() => {
                // Every sequence has the same 0.2 s length. The first one to finish clears the
                // guard for all of them.
                inProgress = false;
            });
        });
    }
    
    public void OnPointerClick (PointerEventData eventData)
    {
        // Unlike pointer down, this path does not check the loading overlays.
        if (ScrollHandler.isScrolling || inProgress || !onClick) 
            return;
        
        inProgress = texts.Count > 0;
        texts.ForEach(text => {
            inProgress = true;
            DOTween.Sequence()
            .Append(toScaleOrSelf.DOScale(baseScale * pressedScale, 0.1f).SetEase(Ease.OutSine))
            .Append(toScaleOrSelf.DOScale(baseScale, 0.1f).SetEase(Ease.OutSine))
            .AppendCallback(() => {
                inProgress = false;
            });
        });
    }

}
