/*
 * Draws an expanding ring with Vectrosity whose radius, width and colour are all animated by
 * DOTween. The Start coroutine builds the line, then tweens radius and width over duration.
 * Halfway through, it starts a shorter colour fade. Only the radius tween redraws, so width and
 * colour changes show up on its next update. OnDestroy stops that tween and releases the line.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Vectrosity;

public class Circle : MonoBehaviour
{

    public int segments = 100;
    public float startWidth;
    public float endWidth;
    public float startRadius;
    public float endRadius;
    public float duration;
    public Color startColor;
    public Color endColor;

    private VectorLine line;
    private Tween radiusTween;

    private float radius;
    private float width;
    private Color _color;

    IEnumerator Start()
    {

        radius = startRadius;
        width = startWidth;
        _color = startColor;

        // The list only reserves room for segments + 1 points; MakeCircle fills the line on each
        // redraw.
        List<Vector3> linePoints = new List<Vector3>(segments + 1);
        line = new Vectrosity.VectorLine("Line", linePoints, null, startWidth, Vectrosity.LineType.Continuous, Vectrosity.Joins.Fill);
        line.SetColor(_color);
        line.smoothWidth = true;
        line.smoothColor = true;
        Vectrosity.VectorLine.canvas.sortingOrder = 0;

        radiusTween = DOTween.To(() => radius, (float nr) => {
            radius = nr;
            line.SetWidth(width);
            line.SetColor(_color);
            line.MakeCircle(transform.position, Vector3.forward, radius, segments);
            line.Draw();
        }, endRadius, duration);


        DOTween.To(() => width, (float nr) => {
            width = nr;
        }, endWidth, duration);

        // The colour fade starts halfway and lasts duration / 2.75. With a duration of 1 it runs
        // from 0.5 s to about 0.86 s, ending before the ring stops growing.
        yield return new WaitForSeconds(duration/2);

        DOTween.To(() => _color, (Color nc) => {
            _color = nc;
        }, endColor, duration/2.75f);

    }

    void OnDestroy()
    {
        // The radius tween redraws the line, so it ends with it.
        radiusTween.Kill();
        Vectrosity.VectorLine.Destroy(ref line);
    }
}
