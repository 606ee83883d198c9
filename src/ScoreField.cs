/*
 * Flashes a renderer once: Start makes it transparent, and one frame later it is enabled, faded in
 * over a third of fadeDuration and faded out over twice fadeDuration (fadeDuration 3 gives 1s in
 * and 6s out).
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreField : MonoBehaviour
{
    public Renderer rndr;
    public float fadeDuration;

    void Start()
    {
        rndr.material.DOFade(0, 0);
        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        yield return null;

        rndr.enabled = true;

        DOTween.Sequence().Append(rndr.material.DOFade(1, fadeDuration / 3).SetEase(Ease.OutSine))
            .Append(rndr.material.DOFade(0, fadeDuration * 2).SetEase(Ease.OutSine));
    }
}
