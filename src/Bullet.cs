/*
 * Fires a visual bullet from its current position to a target and calls back when it lands.
 * ShootAt plays a sound, turns the materials white, starts a trail, then moves X and Y with two
 * separate DOTween tweens that share DURATION. Only the X tween carries the completion callback.
 * That callback runs the caller's action, stops the trail and destroys the bullet. The private
 * static functions are custom ease curves shaped as DOTween ease functions.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public Renderer rndr;
    
    public static float DURATION = 0.3f;
    
    /// <summary>
    /// The callback runs once the X move finishes, before the trail stops and the object is
    /// destroyed.
    /// </summary>
    public void ShootAt(Vector3 targetPos, Action cb)
    {
        AudioClips.PlayBulletClip(Bullet.DURATION*0.9f);
        rndr.material.SetColor ("_TheColor", Color.white);
        GetComponent<LineRenderer> ().material.SetColor ("_Color", Color.white);
        GetComponent<Trail>().MakeTrail();

        var tween = transform.DOMoveX(targetPos.x, DURATION).SetEase(OutCubic).OnComplete(() => {
            cb();
            GetComponent<Trail>().StopNow();
            Destroy(gameObject);
        });

        var tween2 = transform.DOMoveY(targetPos.y, DURATION).SetEase(OutBackQuartic);
        
        // Shots aimed downward swap both custom curves for built-in eases, so the bullet no longer
        // overshoots vertically.
        if (targetPos.y < transform.position.y) {
            tween.SetEase( Ease.InSine );
            tween2.SetEase( Ease.InCubic );
        }

    }
    
    
    private static float OutBackCubic (float t, float d, float b, float c){
        t/=d;
        var t2 = t*t;
        var t3 = t2*t;
        return -2.80000019073486f*t3*t2 + 2.45249986648559f*t2*t2 + 4.69500017166138f*t3 + -9.49500024318695f*t2 + 6.1474997997284f*t;
    }
    
    /// <summary>
    /// These curves map elapsed time t over d to progress. At t = 0 they return 0, and at t = d the
    /// coefficients sum to about 1 (for example 10.795 − 36.3325 + 47.18 − 30.29 + 9.6475 ≈ 1), so
    /// the tween ends on its target.
    /// </summary>
    private static float OutBackQuartic (float t, float d, float b, float c){
        t/=d;
        var t2 = t*t;
        var t3 = t2*t;
        return 10.7949985265732f*t3*t2 + -36.3325008749962f*t2*t2 + 47.1800029277802f*t3 + -30.2899988889694f*t2 + 9.64750051498413f*t;
    }
    
    private static float OutCubic(float t, float d, float b, float c) {
        t/=d;
        var t2 = t*t;
        var t3 = t2*t;
        return -1f*t3*t2 + 1.99999988079071f*t2*t2 + -1.7763568394003E-15f*t3 + -2.99999994039536f*t2 + 2.99999988079071f*t;
    }
    
}
