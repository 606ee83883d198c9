/*
 * Lays out pack titles and pack contents in a vertical column and pages through them one pack at a
 * time. Start spaces them distanceBetweenPacks apart and records their base positions. Every
 * layout then tweens each item to its base plus currentPackIndex steps upward. Update drags the
 * column while ScrollHandler reports a scroll and, on release, snaps to the next or previous pack
 * by drag distance or flick speed. ScrollUp, ScrollDown and ToPos page the same column through the
 * stored instance.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollableMenu : MonoBehaviour {
	public List<Transform> packs;
	public List<Transform> titles;
	public float distanceBetweenPacks;

	public Text log;
	
	private bool isScrolling = false;
	private Vector3 initialMousePos;
	private Vector3 overallMouseDelta;

	private Vector3 previousMousePos;
	private float scrollingVelocity = 0f;
	private float previousTimestamp = 0f;

	private bool menuIsVisible = true;

	/// <summary>
	/// Static, so the chosen pack outlives this component, and Start lays the column out at that
	/// pack again.
	/// </summary>
	private static int currentPackIndex = 0;

	private List<Vector3> packsBasePos;
	private List<Vector3> titlesBasePos;

	private void Start() {
		// The static paging methods reach the column through this field, so they need Start to
		// have run first.
		instance = this;
		packsBasePos = new List<Vector3>();
		titlesBasePos = new List<Vector3>();

		// Expects titles to hold at least as many entries as packs. With a distance of 10, pack 2
		// starts 20 units below pack 0, and every pack also sits 4.5 units left of its title.
		for(int a = 0; a < packs.Count; a++) {
			titles[a].localPosition += Vector3.down * distanceBetweenPacks * a;
			packs[a].localPosition += Vector3.down * distanceBetweenPacks * a + Vector3.left * 4.5f;
			titlesBasePos.Add(titles[a].localPosition);
			packsBasePos.Add(packs[a].localPosition);
		}

		for(int a = 0; a < packs.Count; a++) {
			// Lifting all items by distance times index puts the current pack at its unshifted
			// spot: at index 2, pack 2 moves from -20 to 0.
			titles[a].DOLocalMove(titlesBasePos[a] + Vector3.up * distanceBetweenPacks * currentPackIndex, 0.3f);
			packs[a].DOLocalMove(packsBasePos[a] + Vector3.up * distanceBetweenPacks * currentPackIndex, 0.3f);
		}
	}

	void Update() {
		// Tracking starts only after ScrollHandler's 0.02 threshold is crossed, so movement before
		// that point is not in overallMouseDelta.
		if(ScrollHandler.isScrolling && menuIsVisible && !isScrolling && !LoadingScreen.ON && !LoadingIndicator.ON) {
			isScrolling = true;
			initialMousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
			previousTimestamp = Time.realtimeSinceStartup;
			previousMousePos = initialMousePos;
			scrollingVelocity = 0f;
		}

		if(isScrolling) {
			overallMouseDelta = Camera.main.ScreenToViewportPoint(Input.mousePosition) - initialMousePos;

			Vector3 mouseDelta = Camera.main.ScreenToViewportPoint(Input.mousePosition) - previousMousePos;
			float deltaTime = Time.realtimeSinceStartup - previousTimestamp;
			// Velocity, in viewport heights per second, changes only on frames with movement, so a
			// pause before release keeps the last flick speed.
			if(Mathf.Abs(mouseDelta.y) > 0f) {
				scrollingVelocity = mouseDelta.y / deltaTime;
			}
			previousMousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
			previousTimestamp = Time.realtimeSinceStartup;

			// Items follow the pointer at 12 local units per viewport height.
			titles.ForEach(t => {
				t.localPosition = new Vector3(
					t.localPosition.x,
					t.localPosition.y + mouseDelta.y * 12f,
					t.localPosition.z);
				});

			packs.ForEach(t => {
				t.localPosition = new Vector3(
					t.localPosition.x,
					t.localPosition.y + mouseDelta.y * 12f,
					t.localPosition.z);
			});
		}

		if(!ScrollHandler.isScrolling && menuIsVisible && isScrolling && !LoadingScreen.ON && !LoadingIndicator.ON) {
			isScrolling = false;

			// An upward result is checked first. A 0.1 drag with a flick of 0.4 per second still
			// pages forward. The index stays within 0 to packs.Count - 1, and the sound plays only
			// when it changes.
			if(overallMouseDelta.y >= 0.15f || scrollingVelocity >= 0.3f) {
				if(currentPackIndex < packs.Count - 1) {
					currentPackIndex++;
					AudioClips.PlayMenuButtonClip();
				}
			} else if(overallMouseDelta.y <= -0.15f || scrollingVelocity <= -0.3f) {
				if(currentPackIndex > 0) {
					currentPackIndex--;
					AudioClips.PlayMenuButtonClip();
				}
			}

			// Snaps every item back into the layout even when the index did not change.
			for(int a = 0; a < packs.Count; a++) {
				titles[a].DOLocalMove(titlesBasePos[a] + Vector3.up * distanceBetweenPacks * currentPackIndex, 0.3f);
				packs[a].DOLocalMove(packsBasePos[a] + Vector3.up * distanceBetweenPacks * currentPackIndex, 0.3f);
			}
		}
	}

	private static ScrollableMenu instance = null;
	
	/// <summary>
	/// Lifts the column so the next pack below comes into view; on the last pack nothing happens.
	/// </summary>
	public static void ScrollDown() {
		if(currentPackIndex < instance.packs.Count - 1) {
			currentPackIndex++;
			AudioClips.PlayMenuButtonClip();

			for(int a = 0; a < instance.packs.Count; a++) {
				instance.titles[a].DOLocalMove(instance.titlesBasePos[a] + Vector3.up * instance.distanceBetweenPacks * currentPackIndex, 0.3f);
				instance.packs[a].DOLocalMove(instance.packsBasePos[a] + Vector3.up * instance.distanceBetweenPacks * currentPackIndex, 0.3f);
			}
		}
	}

	public static void ScrollUp() {
		if(currentPackIndex > 0) {
			currentPackIndex--;
			AudioClips.PlayMenuButtonClip();

			for(int a = 0; a < instance.packs.Count; a++) {
				instance.titles[a].DOLocalMove(instance.titlesBasePos[a] + Vector3.up * instance.distanceBetweenPacks * currentPackIndex, 0.3f);
				instance.packs[a].DOLocalMove(instance.packsBasePos[a] + Vector3.up * instance.distanceBetweenPacks * currentPackIndex, 0.3f);
			}
		}
	}

	/// <summary>
	/// Stores pos as given, with no range check, and tweens all items to match it.
	/// </summary>
	public static void ToPos(int pos) {
		currentPackIndex = pos;
		for(int a = 0; a < instance.packs.Count; a++) {
			instance.titles[a].DOLocalMove(instance.titlesBasePos[a] + Vector3.up * instance.distanceBetweenPacks * currentPackIndex, 0.3f);
			instance.packs[a].DOLocalMove(instance.packsBasePos[a] + Vector3.up * instance.distanceBetweenPacks * currentPackIndex, 0.3f);
		}
	}
}
