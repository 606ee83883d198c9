/*
 * Flips between two sprites on each pointer press and plays the menu button sound. SetOn sets the
 * state from code without playing a sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToogleSprite : MonoBehaviour, IPointerDownHandler
{
    public SpriteRenderer rndr;
    public Sprite onSprite;
    public Sprite offSprite;
    private bool on;

    public void OnPointerDown(PointerEventData eventData){
        on = !on;
        rndr.sprite = on? onSprite: offSprite;
        AudioClips.PlayMenuButtonClip();
    }

    public void SetOn(bool on){
        this.on = on;
        rndr.sprite = on? onSprite: offSprite;
    }
}
