/*
 * Handles a tap on a grid piece. Trigger checks that gah.ga is not dead, is playable, and that no
 * win or undo is under way. It then records gah.ga as GameManager.lastSource and passes it to
 * GameManager.GetTM().AllReactTo. A positive count marks gah.ga dead, raises the scoring and blast
 * events and starts Blink. Blink fires a bullet at the piece, flashes it, scales it away, spawns
 * an explosion and calls Destroy. Update restores the saved scales once gah.ga is no longer dead,
 * and a tap during undo only shakes the sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TriggerOnClick : MonoBehaviour
{
    public Renderer r1ToDisable;
    public Renderer cbRndrToDisable;
    public Transform sprites;
    public GameObject explosionPrefab;
    public GameObject bulletPrefab;
    public GridAwareHolder gah;
    public float fadeOutDuration;
    private bool fadedOut;
    private bool mouseDown;
    private Vector3 baseScale;
    private Vector3 spriteBaseScale;

	void Start ()
    {
        spriteBaseScale = sprites.localScale;
        baseScale = transform.localScale;
	}
	
    void Update (){
        // The scales saved in Start are restored only after Blink has set fadedOut and something
        // later clears gah.ga.dead.
        if (fadedOut && !gah.ga.dead){
            fadedOut = false;
            sprites.localScale = spriteBaseScale;
            transform.localScale = baseScale;
        }
    }

    public bool Trigger(){
        // All four conditions must hold. A rejected tap raises no event unless an undo is running,
        // in which case the sprites shake and OnMadeAMove still fires.
        if (!gah.ga.dead && !GameManager.won && !GameManager.undoInProgress && gah.ga.isPlayable){
            Eventz.OnMoveStarted.Emit();

            Eventz.OnSkipHintOffer.Emit();

            GameManager.lastSource = gah.ga;

            // A count of zero leaves gah.ga alive and reports the move through OnPrepareMovement
            // and OnMadeAMove. Only a positive count scores.
            if (GameManager.GetTM().AllReactTo(gah.ga) > 0){
                Eventz.OnScored.Emit();

                // gah.ga is marked dead before Blink starts, so taps during the animation fail the
                // first check.
                gah.ga.dead = true;

                Eventz.OnPrepareMovement.Emit();
                Eventz.OnBlast.Emit();

                StartCoroutine(Blink());
                return true;
            }
            else {
                Eventz.OnPrepareMovement.Emit();

                Debug.Log("not reactable " + GridAware.AsVector2(gah.ga) + " " + transform.localPosition);

                Eventz.OnMadeAMove.Emit();
                return false;
            }
        }
        else if (GameManager.undoInProgress){
            Shake();
            Debug.Log("not reactable because undoInProgress");

            Eventz.OnMadeAMove.Emit();
        }
        return false;
    }

    IEnumerator Blink(){
        // The ranges span 36–72°, 108–144°, 216–252° and 288–324°, which keeps the bullet's start
        // direction away from the horizontal and vertical axes.
        List<float> rangeList = new List<float>{
            Random.Range(0.1f * 2 * Mathf.PI, 0.2f * 2.0f * Mathf.PI),
            Random.Range(0.3f * 2.0f * Mathf.PI, 0.4f * 2 * Mathf.PI),
            Random.Range(0.6f * 2.0f * Mathf.PI, 0.7f * 2 * Mathf.PI),
            Random.Range(0.8f * 2.0f * Mathf.PI, 0.9f * 2 * Mathf.PI) }; 
        float rndAngle = Util.PickRandom(rangeList);

        // The bullet starts 14 units from the piece at that angle, at z = -1. At 45° the offset is
        // about (9.9, 9.9).
        Vector3 bulletStartPos = new Vector3(14f * Mathf.Cos(rndAngle) + transform.position.x, 14f * Mathf.Sin(rndAngle) + transform.position.y, -1f);
        GameObject bullet = Instantiate(bulletPrefab, bulletStartPos, Quaternion.identity);
        bullet.GetComponent<Bullet>().ShootAt(transform.position, ()=>{
        });

        // _TheColor is read first so the flash can ease back to it after 0.05 s of white.
        Color baseColor = r1ToDisable.material.GetColor("_TheColor");
        DOTween.Sequence()
            .Append(r1ToDisable.material.DOColor(Color.white, "_TheColor", 0.05f).SetEase(Ease.Linear))
            .Append(r1ToDisable.material.DOColor(baseColor, "_TheColor", 0.3f).SetEase(Ease.OutSine));

        yield return new WaitForSeconds(Bullet.DURATION - 0.025f);

        // The sprites pop to 1.75× in 0.1 s, then shrink to zero over fadeOutDuration.
        DOTween.Sequence()
            .Append(sprites.DOScale(sprites.localScale * 1.75f, 0.1f).SetEase(Ease.OutSine))
            .Append(sprites.DOScale(Vector3.zero, fadeOutDuration).SetEase(Ease.InQuad));

        Instantiate(explosionPrefab, transform.position + new Vector3(0, 0, -1.0f), Quaternion.identity);

        yield return new WaitForSeconds(0.1f);

        // fadedOut is set before Destroy so that Update can undo the shrinking if gah.ga stops
        // being dead.
        fadedOut = true;

        gah.ga.Destroy(true);

        yield return new WaitForSeconds(0.2f);

        r1ToDisable.enabled = false;
        cbRndrToDisable.enabled = false;
        transform.localScale = Vector3.zero;
    }

    void Shake(){
        // Three pulses of 0.25 s each, 0.75 s in all, and every pulse returns to spriteBaseScale
        // rather than to the current scale.
        DOTween.Sequence()
            .Append(sprites.DOScale(spriteBaseScale * 1.8f, 0.05f).SetEase(Ease.InOutSine))
            .Append(sprites.DOScale(spriteBaseScale, 0.2f).SetEase(Ease.InOutSine))
            .Append(sprites.DOScale(spriteBaseScale * 1.8f, 0.05f).SetEase(Ease.InOutSine))
            .Append(sprites.DOScale(spriteBaseScale, 0.2f).SetEase(Ease.InOutSine))
            .Append(sprites.DOScale(spriteBaseScale * 1.8f, 0.05f).SetEase(Ease.InOutSine))
            .Append(sprites.DOScale(spriteBaseScale, 0.2f).SetEase(Ease.InOutSine));
    }
}
