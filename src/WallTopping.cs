/*
 * Bobs each wall topping up and down forever, with start times staggered through a static counter
 * shared by all instances.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using static Eventz;

public class WallTopping : MonoBehaviour
{
    public float speed = 1f;
    public float height = 0.5f;
    public static float toppingCounter;

    private float delay;

	void Start () {
		toppingCounter++;
		// The first topping waits 0.2 s, the second 0.4 s, and so on. A win or loss resets the
		// counter to zero.
		delay = toppingCounter * 0.2f;
		StartCoroutine (Wibble (delay));
        OnWon.Observer += () => { toppingCounter = 0; };
        OnLost.Observer += () => { toppingCounter = 0; };
	}

	IEnumerator Wibble (float delay) {

		yield return new WaitForSeconds (delay);

		// localPosition.y is read when the sequence is built, so each cycle returns to its start.
		// speed is used as a duration in seconds.
		DOTween.Sequence()
			.Append(transform.DOLocalMoveY(transform.localPosition.y + height, speed).SetEase(Ease.InOutSine))
			.Append(transform.DOLocalMoveY(transform.localPosition.y, speed).SetEase(Ease.InOutSine))
			.AppendCallback (() => {
				StartCoroutine (Wibble (0));
			});

	}

}
