/*
 * Gives a sprite button a quick press bounce on pointer down: it scales the target to pressedScale
 * and back, 0.1 s each way.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSprite : MonoBehaviour, IPointerDownHandler
{
    
    public Transform toScaleOrSelf;
    public float pressedScale = 0.85f;
    
    public Renderer rndr;
    public bool changeColor = true;
    
    private Vector3 baseScale;
    
    
    void Awake () {
        if (!toScaleOrSelf)  { 
            this.toScaleOrSelf = transform;
        }
        // The resting scale is captured once, so each bounce returns to it even if presses
        // overlap.
        baseScale = toScaleOrSelf.localScale;
        if (changeColor) {
            // Only the alpha is zeroed here; nothing below changes colour on press.
            rndr.material.SetFloat ("_TheColorAlpha", 0f);
        }
    }

    public void OnPointerDown (PointerEventData eventData)
    {
        if (LoadingIndicator.ON || LoadingScreen.ON)
            return;
        
        DOTween.Sequence()
            .Append(toScaleOrSelf.DOScale(baseScale * pressedScale, 0.1f).SetEase(Ease.OutSine))
            .Append(toScaleOrSelf.DOScale(baseScale, 0.1f).SetEase(Ease.OutSine));
    }
}
