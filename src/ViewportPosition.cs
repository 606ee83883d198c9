using UnityEngine;

public class ViewportPosition : MonoBehaviour
{
    public float x;
    public float y;
    public bool useX = true;
    public bool useY = true;

    void Start()
    {
        var original = transform.position;
        // x and y are viewport coordinates from 0 to 1. An axis not used and z keep their values.
        transform.position = Camera.main.ViewportToWorldPoint(new Vector3(x, y, 0));
        transform.position = new Vector3(useX ? transform.position.x : original.x, useY ? transform.position.y : original.y, original.z);
    }
}
