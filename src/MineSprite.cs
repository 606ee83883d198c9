/*
 * Drives the look and click behaviour of one level marker on a map. Start hides the marker and
 * polls until the sibling Mine reports loaded. It then numbers the marker, colours it from its
 * lock and star state, and pops it in after a delay that grows with the level. A click on an
 * unlocked marker outside a drag plays a squash tween, stores the mine in Score.currentMine and
 * raises the selection events.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent (typeof (Mine))]
public class MineSprite: MonoBehaviour, IPointerClickHandler {

	public Renderer rndr;
	public Renderer ratingTextRndr;
	public Renderer ratingBgRndr;
	public TextMesh levelNumberRndr;
	public Trail trail;
	public TextMesh levelNumberText;
	public Color unlockedColor;
	public Color lockedColor;
	public Color textUnlockedColor;
	public Color textLockedColor;
	public Color ratingColor;
	public BlinkingButton blink;
	private Mine mine;
	private bool isMoving = false;
	private int levelNumber;

	private void Start () {
		mine = GetComponent<Mine>();
		
		// Every raise of OnSelectedLevel recolours this marker from its lock state.
		Eventz.OnSelectedLevel += Unselect;

		rndr.material.SetColor("_TheColor", unlockedColor);

		StartCoroutine(InitState());

		// Zero scale hides the marker until the scale tween in InitState runs.
		transform.localScale = Vector3.zero;
		
	}

	private IEnumerator InitState() {
		// Polls every 0.01 s, so mine.state is read below only after loaded turns true.
		while(!mine.loaded) {
			yield return new WaitForSeconds(0.01f);
		}
		
		levelNumber = 0;
		Transform mineTransform = transform;
		Transform map = transform.parent;
		// The level number is the 1-based sibling index under the parent, so the third child
		// becomes level 3.
		for(int a = 0; a < map.childCount; a++) {
			if(map.GetChild(a) == mineTransform) {
				levelNumber = a + 1;
				break;
			}
		}

		levelNumberText.text = "" + levelNumber;

		Unselect();
		// The blink and the star indicators appear only once the level has at least one star.
		if(mine.state.stars > 0) {
			blink.Blink();
		}
		ratingTextRndr.enabled = mine.state.stars > 0;
		ratingTextRndr.material.SetColor("_TheColor", unlockedColor);
		ratingBgRndr.enabled = mine.state.stars > 0;
		ratingBgRndr.material.SetColor("_TheColor", Color.white);
		levelNumberRndr.color = mine.state.isUnlocked ? textUnlockedColor : textLockedColor;
		
		// Staggers the pop-in by level: level 10 waits 10/20 = 0.5 s and level 1 waits 0.05 s.
		yield return new WaitForSeconds(levelNumber / 20f);
		transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.5f).SetEase(Ease.OutBack);
		
	}

	public void OnPointerClick (PointerEventData eventData) {
		if(mine.state.isUnlocked && !ScrollHandler.isScrolling) {
			// Each part shrinks by 20% of the scale captured here and then grows by the same
			// amount, e.g. 1 to 0.8 and back to 1. Blendable tweens add onto any other tween on
			// that transform.
			DOTween.Sequence().Append(rndr.transform.DOBlendableScaleBy(rndr.transform.localScale * -0.2f, 0.1f).SetEase(Ease.OutSine))
				.Append(rndr.transform.DOBlendableScaleBy(rndr.transform.localScale * 0.2f, 0.1f).SetEase(Ease.OutSine));

			DOTween.Sequence().Append(levelNumberText.transform.DOBlendableScaleBy(levelNumberText.transform.localScale * -0.2f, 0.1f).SetEase(Ease.OutSine))
				.Append(levelNumberText.transform.DOBlendableScaleBy(levelNumberText.transform.localScale * 0.2f, 0.1f).SetEase(Ease.OutSine));

			DOTween.Sequence().Append(ratingTextRndr.transform.DOBlendableScaleBy(ratingTextRndr.transform.localScale * -0.2f, 0.1f).SetEase(Ease.OutSine))
				.Append(ratingTextRndr.transform.DOBlendableScaleBy(ratingTextRndr.transform.localScale * 0.2f, 0.1f).SetEase(Ease.OutSine));

			DOTween.Sequence().Append(ratingBgRndr.transform.DOBlendableScaleBy(ratingBgRndr.transform.localScale * -0.2f, 0.1f).SetEase(Ease.OutSine))
				.Append(ratingBgRndr.transform.DOBlendableScaleBy(ratingBgRndr.transform.localScale * 0.2f, 0.1f).SetEase(Ease.OutSine));
			
			AudioClips.PlaySelectLevelClip();
			Select();
			
			Eventz.OnSelectedMine.Emit();
		}
	}

	/// <summary>
	/// Eventz.SelectedLevel runs before Score.currentMine is assigned, so anything it triggers
	/// still sees the previous mine.
	/// </summary>
	private void Select() {
		Eventz.SelectedLevel();
		Score.currentMine = mine;
	}

	private void Unselect() {
		if(mine.state.isUnlocked) {
			rndr.material.SetColor("_TheColor", unlockedColor);
		} else {
			rndr.material.SetColor("_TheColor", lockedColor);
		}
	}

	private float OutBackCubic (float t, float d, float b, float c) {
		t = t / d;
		float ts = t * t;
		float tc = ts * t;
		return ((((4.9975f * tc) * ts) + (-19.99f * ts * ts)) + (33.985f * tc)) + (-28.99f * ts) + (10.9975f * t);
	}

}
