using UnityEngine;

public class ViewportPosition : MonoBehaviour
{
    public float x;
    public float y;
    public bool useX = true;
    public bool useY = true;

    void Start()
    {
        var original_z = transform.position.z;
        // x and y are viewport coordinates from 0 to 1. The original z is restored afterwards.
        transform.position = Camera.main.ViewportToWorldPoint(new Vector3(x, y, 0));
        transform.position = new Vector3(transform.position.x, transform.position.y, original_z);
    }
}
