/*
 * Serializable save record of whether a level is unlocked and how many stars it earned.
 */
using System.Xml.Serialization;

[System.Serializable]
public class MineState {
	
	public bool isUnlocked;
	public int stars;

	public MineState() {
		
	}
	
	public MineState(bool isUnlocked, int stars = 0) {
		this.isUnlocked = isUnlocked;
		this.stars = stars;
	}
}
