/*
 * Bobs the object up and down along a sine wave around its starting local height.
 */
using UnityEngine;

public class Wibbling : MonoBehaviour
{
    public float speed = 1f;
    public float height = 0.5f;
    public float delay;

    private Vector3 basePos;

    // Use this for initialization
    void Start()
    {
        basePos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        // realtimeSinceStartup ignores Time.timeScale. With speed 1, one cycle lasts 2π/4 ≈ 1.57
        // s, and delay shifts the phase in seconds.
        var newY = basePos.y + Mathf.Sin((Time.realtimeSinceStartup + delay) * 4f * speed) * height;
        transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
    }
}
