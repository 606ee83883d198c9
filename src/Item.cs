/*
 * Flags that mark what a placed editor object is; ExtractLevelString reads them in a fixed order
 * and records the object under the first true one.
 */
using UnityEngine;

public class Item : MonoBehaviour {

	public bool isWall;
	public bool isPlaceHolder;
	public bool isHole;
	public bool isColorChanger1;
	public bool isColorChanger2;
	public bool isColorChanger3;
	public bool isColorChanger4;
	public bool isColorChanger5;
	public bool isBlackHole;
	public bool isWormHole;
	public bool isMagneticField;
	public bool isDot1;
	public bool isDot2;
	public bool isDot3;
	public bool isDot4;
	public bool isDot5;
}
