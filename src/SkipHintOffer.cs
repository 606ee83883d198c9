/*
 * Emits the skip-hint-offer event on pointer down unless the game is lost.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkipHintOffer : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!GameManager.lost)
        {
            Eventz.OnSkipHintOffer.Emit();
        }
    }
}
