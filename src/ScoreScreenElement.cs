/*
 * Animates one score-screen element in and out according to its role flags. Start hides it through
 * FadeOut and subscribes coroutines to game events: showing the score screen, finishing the
 * tutorial and the hint offer call FadeIn, while undo preparation and the hint video or skip
 * events call FadeOut. FadeIn checks the role flags against GameManager state, pops the element in
 * from zero scale and then starts Pulse, which breathes its scale until FadeOut clears the pulse
 * flag. The fadingOut flag blocks a fade-in while a fade-out runs, and on stops the hint button
 * from fading in twice.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreScreenElement : MonoBehaviour
{
    public Renderer rndr;
    public float inDelay;
    public float outDelay;
    public bool scaleOnlyY;
    public bool playRatingStarClip;
    public bool pulseOnlyY;
    public bool useInitialPos;
    public bool isNextLevelButton;
    public bool isRatingStar;
    public bool isRatingBg;
    public bool isUndo;
    public bool isSkipButton;
    public bool isHintButton;
    public GameObject puffPrefab;
    public BlinkingButton blink;

    public bool pulseEnabled = true;

    Vector3 baseScale;
    Collider2D coll;
    /// <summary>
    /// Set from the start of FadeOut until its shrink tween completes, which covers outDelay plus
    /// 0.3s.
    /// </summary>
    bool fadingOut;
    bool pulse;
    bool on;

    Tween fadeTransformInTween;
    Tween fadeColorInTween;

    void Start()
    {
        coll = GetComponent<Collider2D>();
        baseScale = transform.localScale;
        StartCoroutine(FadeOut());

        Eventz.OnPrepareUndo += () =>
        {
            StartCoroutine(FadeOut());
        };

        Eventz.OnShowScoreScreen.Observer += () =>
        {
            StartCoroutine(FadeIn());
        };

        // These handlers are only subscribed if tutorialMode is already true when Start runs;
        // switching it on later adds none.
        if (GameManager.tutorialMode && isNextLevelButton)
        {
            Eventz.OnTutorialFinished.Observer += () =>
            {
                StartCoroutine(FadeIn());
            };
        }

        if (GameManager.tutorialMode && isUndo)
        {
            Eventz.OnTutorialFinished.Observer += () =>
            {
                StartCoroutine(FadeIn());
            };
        }

        if (!GameManager.tutorialMode && isHintButton)
        {
            Eventz.OnShowVideoButtonForHints.Observer += () =>
            {
                if (!on)
                    StartCoroutine(FadeIn());
            };
            Eventz.OnHintVideoFinished.Observer += () =>
            {
                StartCoroutine(FadeOut());
            };
            Eventz.OnSkipHintOffer.Observer += () =>
            {
                StartCoroutine(FadeOut());
            };
        }

        rndr.material.SetFloat("_TheColorAlpha", 0);
    }

    IEnumerator FadeIn()
    {
        // First gate: the next-level button passes only if the next mine is unlocked or the
        // tutorial is running, and every other element passes.
        if (((isNextLevelButton && GameManager.currentBoard.mine.IsNextMineUnlocked() || !isNextLevelButton || 
            (isNextLevelButton && GameManager.tutorialMode))))
        {
            // Unless useInitialPos is set, the element moves to world y = 0 before appearing,
            // keeping its x and z.
            if (!useInitialPos)
            {
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            }

            if ((!isRatingStar && !isRatingBg) || ((isRatingStar || isRatingBg) && GameManager.stars > 0))
            {
                yield return new WaitForSeconds(inDelay);

                // These are evaluated after inDelay, so they see the state at that moment. Each
                // flag is true for elements without that role, so only an element's own roles
                // restrict it: an undo button needs a loss with the next mine locked or the
                // tutorial, and a skip button needs a loss, a locked next mine and no tutorial.
                bool canShowRating = (((isRatingStar || isRatingBg) && GameManager.won) || (!isRatingStar && !isRatingBg));
                bool canShowNextLevelButton =
                    ((isNextLevelButton && (GameManager.won || (GameManager.lost && !GameManager.tutorialMode && !GameManager.currentBoard.mine.IsNextMineLocked()))) ||
                    (!isNextLevelButton));
                bool canShowUndo = ((isUndo && GameManager.lost && (GameManager.currentBoard.mine.IsNextMineLocked() || GameManager.tutorialMode)) || (!isUndo));
                bool canShowSkipButton = ((isSkipButton && GameManager.lost && GameManager.currentBoard.mine.IsNextMineLocked() && !GameManager.tutorialMode) || (!isSkipButton));
                bool canShowHintButton = ((isHintButton && !GameManager.tutorialMode) || !isHintButton);

                // A fade-out in progress cancels this fade-in, and the coroutine simply ends.
                if (canShowRating && 
                    canShowNextLevelButton && 
                    canShowUndo && 
                    canShowSkipButton && 
                    canShowHintButton &&
                    !fadingOut)
                {
                    if (coll)
                    {
                        coll.enabled = true;
                    }

                    // Reset to transparent and zero scale (or zero height) so that the pop-in
                    // always starts from nothing.
                    rndr.material.DOFade(0, 0);
                    if (scaleOnlyY)
                    {
                        transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
                    }
                    else
                    {
                        transform.localScale = Vector3.zero;
                    }

                    if (puffPrefab)
                    {
                        Instantiate(puffPrefab, transform.position, Quaternion.identity);
                    }

                    yield return new WaitForSeconds(0.2f);

                    fadeColorInTween = rndr.material.DOFade(1, 0.15f).SetEase(Ease.OutSine);

                    if (playRatingStarClip)
                    {
                        // Only earned stars play their clip: with stars = 2, stars numbered 1 and
                        // 2 play and star 3 stays silent.
                        int i = GetComponent<Rating>().starNumber;
                        if (GameManager.stars >= i)
                        {
                            AudioClips.PlayRatingStarClip(i);
                        }
                    }

                    if (scaleOnlyY)
                    {
                        if (isRatingStar || isRatingBg)
                        {
                            fadeTransformInTween = transform.DOScale(baseScale, 0.3f).SetEase(Ease.OutBack, 4);
                            if (isRatingStar && !Score.currentMine.isLevelEditorMine)
                            {
                                GetComponent<SpriteRenderer>().color = Score.currentMine.pack.levelsContainer.color;
                            }
                        }
                        else
                        {
                            fadeTransformInTween = transform.DOScale(baseScale, 0.3f).SetEase(Ease.OutSine);
                        }
                    }
                    else
                    {
                        fadeTransformInTween = transform.DOScale(baseScale, 0.3f);
                        if (GetComponent<Rating>() && GameManager.stars >= GetComponent<Rating>().starNumber)
                        {
                            fadeTransformInTween.SetEase(Ease.OutSine);
                        }
                        else
                        {
                            fadeTransformInTween.SetEase(Ease.OutSine);
                        }

                        // The colour-alpha property jumps to 1 and eases to 0 over 0.5s. In this
                        // branch the field ends up holding this alpha tween, and that is the tween
                        // FadeOut flips.
                        fadeTransformInTween = rndr.material.DOFloat(1, "_TheColorAlpha", 0);
                        fadeTransformInTween = rndr.material.DOFloat(0, "_TheColorAlpha", 0.5f).SetEase(Ease.OutSine);
                    }

                    yield return new WaitForSeconds(0.3f);

                    pulse = true;
                    on = true;
                    Pulse();
                }
            }
        }
    }

    IEnumerator FadeOut()
    {
        on = false;
        fadeTransformInTween.Flip();
        fadeColorInTween.Flip();
        // The collider and the flags change at once, before outDelay, so the element stops taking
        // input as soon as the fade-out is requested.
        fadingOut = true;
        if (coll)
        {
            coll.enabled = false;
        }

        pulse = false;

        yield return new WaitForSeconds(outDelay);

        if (scaleOnlyY)
        {
            transform.DOScaleY(0, 0.3f).SetEase(Ease.OutSine).OnComplete(() => fadingOut = false); ;
        }
        else
        {
            transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutSine).OnComplete(() => fadingOut = false);
        }

        yield return new WaitForSeconds(0.3f);
        rndr.material.DOFade(0, 0).SetEase(Ease.OutSine);
    }

    void Pulse()
    {
        // Each cycle scales to 1.3 times baseScale over 1.5s and back over 1.5s, blinks the linked
        // button at 1s, then calls Pulse again. A baseScale of (2,2,1) peaks at (2.6,2.6,1.3), or
        // changes only y with pulseOnlyY. Clearing pulse does not stop the running cycle; the loop
        // ends when the next call finds pulse or pulseEnabled false.
        if (pulse && pulseEnabled)
        {
            if (pulseOnlyY)
            {
                DOTween.Sequence().Append(transform.DOScaleY(baseScale.y * 1.3f, 1.5f).SetEase(Ease.InOutSine))
                    .Append(transform.DOScaleY(baseScale.y, 1.5f).SetEase(Ease.InOutSine)).AppendCallback(() => Pulse())
                    .InsertCallback(1, () =>
                    {
                        if (blink)
                        {
                            blink.BlinkOnce();
                        }
                    });
            }
            else
            {
                DOTween.Sequence().Append(transform.DOScale(baseScale * 1.3f, 1.5f).SetEase(Ease.InOutSine))
                    .Append(transform.DOScale(baseScale, 1.5f).SetEase(Ease.InOutSine)).AppendCallback(() => Pulse())
                    .InsertCallback(1, () =>
                    {
                        if (blink)
                        {
                            blink.BlinkOnce();
                        }
                    });
            }
        }
    }

    /// <summary>
    /// Normalises t by d and evaluates a quintic in the result. It gives 0 at t = 0 and 1 at t = d
    /// (6.8975 − 27.59 + 45.385 − 36.59 + 12.8975 = 1), and overshoots to about 1.47 at t = d/2.
    /// </summary>
    static float OutBackCubic(float t, float d, float b, float c)
    {
        float ts = (t /= d) * t;
        float tc = ts * t;
        return 6.8975f * tc * ts + -27.59f * ts * ts + 45.385f * tc + -36.59f * ts + 12.8975f * t;
    }
}
