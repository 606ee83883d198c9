/*
 * Provides camera shake and kick effects, and a colour blink when a game is won or lost. Awake
 * publishes the instance in the static field and caches the main camera's transform. Shake and
 * Kick wait out a delay in a coroutine, then jump the camera by an offset and ease it back. Start
 * subscribes to the won and lost events so that each plays a sound and flashes the background.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CameraCtrl : MonoBehaviour {

    public float shakeDuration;
    public float shakeIntensity;
    public float kickIntensity;
    
    public Color wonBlink;
    public Color lostBlink;
    
    /// <summary>
    /// Global access point, set in Awake; the latest instance to wake wins.
    /// </summary>
    public static CameraCtrl _;

    private Transform t;

    void Awake () {
        _ = this;
        t = Camera.main.transform;
    }

    public void Shake(Vector3 direction, float delay, float duration) {
        StartCoroutine(_Shake(direction, delay, duration));
    }

    private IEnumerator _Shake(Vector3 direction, float delay, float duration) {
        yield return new WaitForSeconds(delay);
        // Only x and y are scaled, so the camera never moves along its view axis.
        var shake = new Vector3(direction.x * shakeIntensity, direction.y * shakeIntensity);
        // Blendable moves add to the position instead of setting it, so overlapping shakes stack
        // and each still returns its own offset.
        DOTween.Sequence()
            .Append(t.DOBlendableMoveBy(shake, 0))
            .Append(t.DOBlendableMoveBy(-shake, duration).SetEase(Ease.OutElastic));
    }

    public void Kick(Vector3 direction, float delay, float duration, float intensity = 1) {
        StartCoroutine(_Kick(direction, delay, duration, intensity));
    }

    private IEnumerator _Kick(Vector3 direction, float delay, float duration, float intensity = 1) {
        yield return new WaitForSeconds(delay);
        // The per-call intensity multiplies the inspector kickIntensity; with the defaults of 1
        // and kickIntensity 2, the offset is twice the direction.
        var shake = new Vector3(direction.x * kickIntensity * intensity, direction.y * kickIntensity * intensity);
        DOTween.Sequence()
            .Append(t.DOBlendableMoveBy(shake, 0))
            .Append(t.DOBlendableMoveBy(-shake, duration).SetEase(Ease.OutSine));
    }

	void Start () {
	    Eventz.OnPrepareWonAnimation.Observer += delegate {
            StartCoroutine(Blink(wonBlink, 0.1f));

	    };
	    Eventz.OnPrepareLostAnimation.Observer += delegate {
            StartCoroutine(Blink(lostBlink, 0f));
	    };
	}

    /// <summary>
    /// The sound is chosen from the GameManager flags and plays before the delay. The won blink
    /// waits 0.1 s; the lost blink waits none.
    /// </summary>
    private IEnumerator Blink (Color c, float delay) {
        if (GameManager.won)
            AudioClips.PlayWonClip(0.09f);
        else if (GameManager.lost)
            AudioClips.PlayLostClip(0.09f);
        yield return new WaitForSeconds (delay);
        // The background colour is read when the sequence is built, before the flash starts, so
        // the camera fades back to the colour it had before.
        DOTween.Sequence().Append(Camera.main.DOColor(c, 0.05f).SetEase(Ease.Linear)).Append(Camera.main.DOColor(Camera.main.backgroundColor, 0.3f).SetEase(Ease.OutSine));
    }
    
}
