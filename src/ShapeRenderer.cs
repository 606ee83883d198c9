/*
 * Queues draw actions through the static Layer0 and runs them in order after this camera renders,
 * then starts a new empty queue even if a draw throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShapeRenderer : MonoBehaviour
{
    static ShapeRenderer _;

    List<System.Action> layer0;

    void Awake()
    {
        _ = this;
        layer0 = new List<System.Action>();
    }

    public void OnPostRender()
    {
        try
        {
            foreach (var draw in layer0)
                draw();
        }
        finally
        {
            layer0 = new List<System.Action>();
        }
    }

    public static void Layer0(System.Action draw)
    {
        _.layer0.Add(draw);
    }
}
