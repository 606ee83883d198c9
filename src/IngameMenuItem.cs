/*
 * Slides an in-game menu item between an on position and an off position 6 units higher when the
 * in-game menu is toggled or the level is won, after a per-item delay. Start waits 1.2 seconds
 * before recording positions and subscribing; items whose layout depends on the next mine being
 * unlocked are offset at start and shifted back once, during the won animation, if winning
 * unlocked it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class IngameMenuItem : MonoBehaviour {
	public float deltaY;
	public float delay;
	public bool shiftRightWhenMineUnlocked;
	public bool isNextLevelButton;
	private bool on;
	private bool updatedPosition;
	private bool settingsMenuOn;

	private Vector3 offPos;
	private Vector3 onPos;
	
	private IEnumerator Start() {
		yield return new WaitForSeconds(1.2f);
		Eventz.OnToggleSettingsMenu.Observer += () => {
			// Opening settings moves the item down by deltaY and returning to the main menu moves
			// it back up.
			transform.Translate(Vector3.down * deltaY);
			settingsMenuOn = !settingsMenuOn;
		};
		Eventz.OnBackToMainMenu.Observer += () => {
			transform.Translate(Vector3.up * deltaY);
			settingsMenuOn = !settingsMenuOn;
		};


		if(shiftRightWhenMineUnlocked && !ReferenceEquals(GameManager.currentBoard, null) && !GameManager.currentBoard.mine.IsNextMineUnlocked() && !isNextLevelButton) {
			transform.localPosition = transform.localPosition + Vector3.right * 2.5f;
			delay -= 0.1f;
			Eventz.OnPrepareWonAnimation.Observer += () => {

				if(GameManager.currentBoard.mine.IsNextMineUnlocked() && !updatedPosition) {
					updatedPosition = true;
					transform.localPosition = transform.localPosition + Vector3.left * 2.5f;
					onPos = onPos + Vector3.left * 2.5f;
					offPos = offPos + Vector3.left * 2.5f;
					delay += 0.1f;
				}

			};
		} else if(isNextLevelButton && !ReferenceEquals(GameManager.currentBoard, null) && !GameManager.currentBoard.mine.IsNextMineUnlocked()) {
			transform.localPosition = transform.localPosition + Vector3.up * 12;
			Eventz.OnPrepareWonAnimation.Observer += () => {
				if(GameManager.currentBoard.mine.IsNextMineUnlocked() && !updatedPosition) {
					updatedPosition = true;
					if(isNextLevelButton && GameManager.currentBoard.mine.IsNextMineUnlocked()) {
						transform.localPosition = transform.localPosition + Vector3.down * 12;
						onPos = onPos + Vector3.down * 12;
						offPos = offPos + Vector3.down * 12;
					}
				}
			};
		}

		// Recorded after any offset above, so both positions include it; the item then starts at
		// offPos.
		onPos = transform.localPosition;
		transform.localPosition = transform.localPosition + Vector3.up * 6f;
		offPos = transform.localPosition;

		Eventz.OnToggleIngameMenu.Observer += () => {
			// Toggling is ignored once the game is won, and winning only brings in items not
			// already on.
			if(!GameManager.won) {
				StartCoroutine(Move());
			}
		};
		Eventz.OnWon.Observer += () => {
			if(!on) {
				StartCoroutine(Move());
			}
		};
	}


	IEnumerator Move() {
		yield return new WaitForSeconds(delay);
		if(on) {
			on = false;
			// The move is the difference to the target measured after the delay, so the item ends
			// at the target from wherever it is then.
			transform.DOBlendableLocalMoveBy(offPos - transform.localPosition, 0.3f).SetEase(Ease.InBack);
		} else {
			on = true;
			transform.DOBlendableLocalMoveBy(onPos - transform.localPosition, 0.3f).SetEase(Ease.OutBack);
		}
	}
}
