/*
 * Opens the in-game menu when pressed, emitting the toggle event and shrinking the button away,
 * and closes it on a later click outside the menu area, restoring the button's scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class IngameMenuToggle : MonoBehaviour, IPointerDownHandler {
	public Transform toScaleOrSelf;
	private Vector3 baseScale;
	private bool menuOpen;
	private bool settingsMenuOn;
	private bool opening;

	public float pressedScale = 1.5f;

	void Awake() {
		if(!toScaleOrSelf) {
			toScaleOrSelf = transform;
		}
		baseScale = toScaleOrSelf.localScale;
	}

	void Start() {
		Eventz.OnWon.Observer += () => {
			if(!menuOpen) {
				transform.DOScale(0, 0.3f).SetEase(Ease.OutSine).OnComplete(() => {
					menuOpen = true;
				});
			}
		};
		Eventz.OnToggleSettingsMenu.Observer += () => {
			settingsMenuOn = !settingsMenuOn;
		};
		Eventz.OnBackToMainMenu.Observer += () => {
			settingsMenuOn = !settingsMenuOn;
		};
	}

	void Update() {
		if(menuOpen && Input.GetMouseButtonDown(0)) {
			Vector3 mp = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
			// A click closes the menu when it lands left of borderX or below y 11 in world space;
			// the border moves to -2 when the next mine is unlocked.
			float borderX = (GameManager.currentBoard.mine.IsNextMineUnlocked())? -2f : 0.7f;
			if(mp.x <= borderX || mp.y <= 11) {
				if(!GameManager.won && !settingsMenuOn) {
					menuOpen = false;
					toScaleOrSelf.DOScale(baseScale, 0.3f).SetEase(Ease.OutSine).SetDelay(0.3f);
					Eventz.OnToggleIngameMenu.Emit();
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		// opening blocks repeat presses during the 0.2 second sequence, and menuOpen is set only
		// at its end, so Update does not take the opening click as a close.
		if(!opening) {
			opening = true;
			DOTween.Sequence()
			.Append(toScaleOrSelf.DOScale(baseScale * pressedScale, 0.1f).SetEase(Ease.OutSine)) // press effect
			.Append(toScaleOrSelf.DOScale(0, 0.1f).SetEase(Ease.OutSine)) // shrink effect
			.AppendCallback(() => {
				menuOpen = true;
				opening = false;
			});

			// animate opening of the in game menu
			Eventz.OnToggleIngameMenu.Emit();
		}
	}
}
