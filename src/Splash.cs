/*
 * Animates a line segment that shoots from start to end and then pulls in after itself. After
 * delay, Move tweens endPos from 0 to 1 over half of duration, then startPos over the other half.
 * Every frame, Update places the two line points at those fractions of the way from start to end.
 * With duration 1, the head reaches end at 0.5s and the tail at 1s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using DG.Tweening;

public class Splash : MonoBehaviour
{
    public LineRenderer line;
    public Transform start;
    public Transform end;

    public float duration;
    public float delay;

    public string sortingLayer;
    public int sortingOrder;

    public bool startThick;
    public bool getThinner;
    public bool fadeOutWhenDone;

    float startPos;
    float endPos;

    void Start()
    {
        line.sortingLayerName = sortingLayer;
        line.sortingOrder = sortingOrder;
        line.numPositions = 2;

        // An unassigned start or end falls back to the first or second child, so the object then
        // needs two children.
        if (!start)
        {
            start = transform.GetChild(0);
        }
        if (!end)
        {
            end = transform.GetChild(1);
        }

        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        yield return new WaitForSeconds(delay);

        line.SetPosition(0, start.position);
        line.SetPosition(1, start.position);
        line.enabled = true;
        startPos = 0;
        endPos = 0;

        DOTween.To(() => endPos, np => endPos = np, 1, duration / 2).SetEase(Ease.OutSine);

        // startThick begins at five times the width and thins back to it over the whole duration;
        // getThinner thins to zero instead.
        if (startThick)
        {
            float w = line.startWidth;
            line.startWidth = line.startWidth * 5;
            line.endWidth = line.startWidth;
            DOTween.To(() => line.startWidth, np => { line.startWidth = np; line.endWidth = np; }, w, duration).SetEase(Ease.Linear);
        }
        else if (getThinner)
        {
            float w = line.startWidth;
            DOTween.To(() => line.startWidth, np => { line.startWidth = np; line.endWidth = np; }, 0, duration).SetEase(Ease.Linear);
        }

        yield return new WaitForSeconds(duration / 2);

        DOTween.To(() => startPos, np => startPos = np, 1, duration / 2).SetEase(Ease.OutSine);

        // The fade starts once the tail has arrived and takes a quarter of duration, ending at
        // 1.25s for duration 1.
        if (fadeOutWhenDone)
        {
            yield return new WaitForSeconds(duration / 2);

            float alpha = line.startColor.a;
            DOTween.To(() => alpha, na =>
            {
                alpha = na;
                line.startColor = Util.Color(line.startColor, alpha);
                line.endColor = Util.Color(line.endColor, alpha);
            }, 0, duration / 4);
        }
    }

    void Update()
    {
        line.SetPosition(0, start.position + (end.position - start.position) * startPos);
        line.SetPosition(1, start.position + (end.position - start.position) * endPos);
    }
}
