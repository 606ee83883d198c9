/*
 * Grows from zero to targetScale × offBoardCount / 4 on x and y over duration; for example,
 * targetScale 2 and offBoardCount 6 reach 3.
 */
using DG.Tweening;
using UnityEngine;

public class ScreenSmashExplosion : MonoBehaviour
{
    public float targetScale;
    public float duration;

    void Start()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(new Vector3(targetScale * GameManager.offBoardCount / 4f, targetScale*GameManager.offBoardCount / 4f, 1), duration)
            .SetEase(Ease.OutSine);
    }
}
