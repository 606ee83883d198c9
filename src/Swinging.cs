/*
 * Rocks the object around its z axis with DOTween. Start turns it to +degree over duration, then
 * to -degree over twice that. Swing then keeps alternating between +degree and -degree, taking
 * 2×duration for each turn, and each sequence restarts it from its OnComplete.
 */
using UnityEngine;
using DG.Tweening;

public class Swinging : MonoBehaviour
{
    public float degree;
    public float duration;

	void Start ()
    {
        DOTween.Sequence()
            .Append(transform.DORotate(Vector3.forward * degree, duration).SetEase(Ease.Linear))
            .Append(transform.DORotate(Vector3.forward * -degree, duration * 2.0f).SetEase(Ease.Linear)
                .OnComplete(()=>Swing()));
	}

    void Swing(){
        DOTween.Sequence()
            .Append(transform.DORotate(Vector3.forward * degree, duration * 2.0f).SetEase(Ease.Linear))
            .Append(transform.DORotate(Vector3.forward * -degree, duration * 2.0f).SetEase(Ease.Linear)
                .OnComplete(()=>Swing()));
    }

}
