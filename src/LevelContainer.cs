/*
 * Lays out one button per level in rows of levelsPerRow, passing each its colors and its pack,
 * config and index through Mine.Init. levelsPerRow must be above zero, because the row test
 * divides by it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelContainer : MonoBehaviour {

	public GameObject levelPlaceholderPrefab;
	public GameObject title;
	public Color color;
	public Color textUnlockedColor;
	public Color textLockedColor;
	public Color ratingColor;

	public Renderer headerRatingRndr;

	public void InitializeLevels (Pack pack, List<MineConfig> levels, int levelsPerRow) {
		float rowSlope = 0;
		float columnSlope = 0;
		for (int i = 0; i < levels.Count; i++) {
			if (i % levelsPerRow == 0) {
				rowSlope += 1f;
				columnSlope = 0;
			}
			GameObject item = Instantiate (levelPlaceholderPrefab, transform.position, Quaternion.identity);
			item.GetComponent<MineSprite> ().unlockedColor = color;
			item.GetComponent<MineSprite> ().textUnlockedColor = textUnlockedColor;
			item.GetComponent<MineSprite> ().textLockedColor = textLockedColor;
			item.GetComponent<MineSprite> ().ratingColor = ratingColor;
			item.GetComponent<Mine> ().Init (pack, levels[i], i);
			item.transform.parent = transform;
			// Rows are counted from 1, so the first row already sits 1.3 below the container.
			// Example: levelsPerRow 5 and i 7 give row 2, column 2, and local position (3, -2.6,
			// 13).
			item.transform.localPosition = Vector3.right * 1.5f * columnSlope + Vector3.down * 1.3f * rowSlope + Vector3.forward * 13;
			headerRatingRndr.material.SetColor ("_TheColor", color);
			columnSlope++;
		}
	}
}
