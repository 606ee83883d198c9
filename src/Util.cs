/*
 * Static helpers for random picks on lists and grids, growing a connected group of GridAware
 * items, shuffling, and min/max with sentinels. It also holds small Vector3, Vector2 and Color
 * builders. Randomness comes from UnityEngine.Random, except for Shuffle, which uses its own
 * System.Random.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class Util
{
    public static T PickRandom<T>(this List<T> source)
    {
        // Range's upper bound is exclusive. On an empty list it returns 0, and the indexer then
        // throws.
        return source[UnityEngine.Random.Range(0, source.Count)];
    }

    public static int[] PickRandomDot(int[,] dots)
    {
        // Uniform cell coordinates; the cell contents are not checked.
        int x = UnityEngine.Random.Range(0, dots.GetLength(0));
        int y = UnityEngine.Random.Range(0, dots.GetLength(1));

        return new int[] { x, y };
    }

    /// <summary>
    /// Starts at a random cell and returns the first value above threshold found by the scans;
    /// the second scans the whole grid. Returns {-1,-1} when none is found.
    /// </summary>
    public static int[] PickRandomDotGreaterThan(int[,] dots, int threshold)
    {
        int x = UnityEngine.Random.Range(0, dots.GetLength(0));
        int y = UnityEngine.Random.Range(0, dots.GetLength(1));

        // In each row from x onward, only columns from y onward are checked. The full scan below
        // covers the rest, so cells after the random start are favoured.
        for (int i = x; i < dots.GetLength(0); i++)
        {
            for (int j = y; j < dots.GetLength(1); j++)
            {
                if (dots[i, j] > threshold)
                {
                    return new int[] { i, j };
                }
            }
        }

        for (int i = 0; i < dots.GetLength(0); i++)
        {
            for (int j = 0; j < dots.GetLength(1); j++)
            {
                if (dots[i, j] > threshold)
                {
                    return new int[] { i, j };
                }
            }
        }

        return new int[] { -1, -1 } ;
    }

    // Kind of Bubble algorithm
    public static List<GridAware> PickRandomConnected(List<GridAware> source, int n)
    {

        // Seeds the group with source[0] and removes it, and every item picked after it, from the
        // caller's list. Each candidate is visited once, in order, against the items connected so
        // far, so the result holds at most n items and can hold fewer.
        List<GridAware> connected = new List<GridAware>();
        GridAware first = source[0];

        connected.Add(first);
        source.Remove(first);

        // Iterating copies lets the loops add to connected and remove from source while they run.
        new List<GridAware>(source).ForEach(ga =>
            {
                if (connected.Count < n)
                {
                    new List<GridAware>(connected).ForEach(co =>
                        {
                            if (connected.Count < n)
                            {
                                if (GridAware.AreNeighbors(ga, co) && !connected.Contains(ga))
                                {
                                    connected.Add(ga);
                                    source.Remove(ga);
                                }
                            }
                        });
                }
            });

        return connected;
    }

    // Fisher-Yates-Durstenfeld shuffle
    public static List<T> ShuffleSeeded<T>(List<T> list)
    {
        // Works on a copy and leaves the input list in its original order.
        List<T> shuffled = new List<T>(list);

        int counter = shuffled.Count;
        int index = -1;

        if (counter == 0)
        {
            return shuffled;
        }

        while (counter > 0)
        {
            counter--;
            // Random.value can return 1.0, which makes index counter+1. At the first step that
            // equals Count, so the decrement is undone and the step is retried.
            index = (int)Mathf.Floor(UnityEngine.Random.value * (counter + 1));

            if (index == shuffled.Count)
            {
                counter++;
            }
            else
            {
                var temp = shuffled[counter];

                var b = shuffled[index];
                shuffled[counter] = b;
                shuffled[index] = temp;
            }
        }

        return shuffled;
    }

    // Fisher-Yates-Durstenfeld shuffle
    public static List<T> Shuffle<T>(List<T> list)
    {
        List<T> shuffled = new List<T>(list);

        int counter = shuffled.Count;

        if (counter == 0)
        {
            return shuffled;
        }

        // One System.Random serves every step.
        var random = new System.Random();
        while (counter > 0)
        {
            counter--;
            // The float cast can round a value just below 1 up to 1.0, giving index counter+1.
            // When that equals Count, the step is retried. Example with 3 items: counter 2 swaps
            // index 0 to 2 into slot 2, then counter 1 and counter 0 finish.
            int index = (int)Mathf.Floor((float)random.NextDouble() * (counter + 1));

            if (index == shuffled.Count)
            {
                counter++;
            }
            else
            {
                var temp = shuffled[counter];

                var b = shuffled[index];
                shuffled[counter] = b;
                shuffled[index] = temp;
            }
        }

        return shuffled;
    }

    public static int Max(List<int> list)
    {
        // An empty list returns -10000000, and so does a list whose values are all at or below it;
        // Min uses +10000000 the same way.
        int max = -10000000;
        list.ForEach(i =>
            {
                if (i > max) max = i;
            });
        return max;
    }

    public static int Min(List<int> list)
    {
        int max = 10000000;
        list.ForEach(i =>
            {
                if (i < max) max = i;
            });
        return max;
    }

    public static float RandomSign()
    {
        return UnityEngine.Random.value < 0.5f ? -1f : 1f;
    }
    public static float Sign (float value) {
        // Zero returns 1, not 0.
        return value < 0 ? -1 : 1;
    }
    public static bool CoinFlip()
    {
        return UnityEngine.Random.value < 0.5f;
    }

    public static Vector3 V3(Vector3 v)
    {
        return new Vector3(v.x, v.y, v.z);
    }

    public static Vector3 V3X(Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector3 V3Y(Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static Vector3 V3Z(Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector3 RandomDirection()
    {
        var n = UnityEngine.Random.value;

        if (n < 0.25f)
        {
            return Vector3.up;
        }
        if (n < 0.5f)
        {
            return Vector3.right;
        }
        if (n < 0.75f)
        {
            return Vector3.down;
        }

        return Vector3.left;
    }

    public static bool Equal(Vector2 v1, Vector2 v2)
    {
        // Exact float equality, with no tolerance.
        return v1.x == v2.x && v1.y == v2.y;
    }

    public static Color Color(Color from, float a) {
        return new Color(from.r,from.g,from.b,a);
    }
}
