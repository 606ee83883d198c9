/*
 * Moves a tutorial label relative to the current board and fades it in or out on game events;
 * without a current board the object destroys itself. Start is a coroutine so the renderer can be
 * enabled after a 0.2 s wait, once its alpha is already zero. The three inspector flags choose
 * which event handlers are attached.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using static Eventz;

public class TutorialText : MonoBehaviour
{
    public bool disapearAfterFirstTurn;
    public bool disapearWhenWon;
    public bool appearWhenTutorialFinished;

    private IEnumerator Start()
    {
        if (!ReferenceEquals(GameManager.currentBoard, null))
        {
            var rndr = GetComponent<Renderer>();
            // Offset is half the board size scaled by 2.2: width 5 and height 4 move it by 4.4 on
            // x and 4.4 on y.
            transform.position = new Vector3(transform.position.x + (Score.currentMine.config.width / 2f - 0.5f) * 2.2f, transform.position.y + (Score.currentMine.config.height / 2f) * 2.2f, transform.position.z);

            if (disapearAfterFirstTurn)
            {
            	// Fades out over 1 s when OnMadeAMove fires.
            	OnMadeAMove.Observer += () => rndr.material.DOFade(0, 1)
                    .SetEase(Ease.OutSine);
            }
            if (disapearWhenWon)
            {
                OnEndTutorialLevel.Observer += () => rndr.material.DOFade(0, 0.666f).SetEase(Ease.OutSine);
            }
            if (appearWhenTutorialFinished)
            {
                // Alpha is zeroed before the renderer is enabled, so the label stays hidden until
                // OnTutorialFinished fades it in over 1 s.
                rndr.material.DOFade(0f,0f);
                OnTutorialFinished.Observer += () => rndr.material.DOFade(1, 1).SetEase (Ease.OutSine);
                yield return new WaitForSeconds(0.2f);
                rndr.enabled = true;
            }
            else if (!appearWhenTutorialFinished)
            {
                // Default path: hidden for 0.2 s, then faded in over 0.5 s.
                rndr.material.DOFade(0f,0f);
                yield return new WaitForSeconds(0.2f);
                rndr.enabled = true;
                rndr.material.DOFade(1, 0.5f).SetEase (Ease.OutSine);
            }
        }
        else {
            Destroy (gameObject);
        }
    }
}
