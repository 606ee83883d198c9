/*
 * Shrinks an object toward zero after first scaling it by startScale; each frame it closes about
 * 2·deltaTime/duration of the remaining gap.
 */
using UnityEngine;

public class ColorChangeExplosion : UnityEngine.MonoBehaviour
{
    public float startScale;
    public float duration;

    private Vector3 targetScaleV;
    
    void Start () {
        transform.localScale = transform.localScale * startScale;
        targetScaleV = Vector3.zero;
    }

    void Update () {
        transform.localScale = Vector3.Lerp(transform.localScale, targetScaleV, Time.deltaTime / duration * 2);

    }
}
