/*
 * Holds one level's settings as Mines reads them from a level line: board size, spawn chances,
 * positions of walls and other board features, stones, up to three known solutions and score
 * thresholds. GridPos is a cell coordinate with an optional integer type.
 */
using System.Collections.Generic;

public class MineConfig {
	
	public class GridPos {
		public float x;
		public float y;
		public int type;
		
		public GridPos(float x, float y) {
			this.x = x;
			this.y = y;
			// A type of -1 marks a position read without a third field.
			this.type = -1;
		}
		
		public GridPos(float x, float y, int type) {
			this.x = x;
			this.y = y;
			this.type = type;
		}
	}
	
	public string name;
	public int levelNumber;
	public int tutorialNumber;
	public int width;
	public int height;
	public int mountClicks;
	
	public int distanceFromBorder;
	
	public int minNumSolutions;
	
	public int difficulty;
	
	public float chanceOfPusher;
	public float probOfGem;
	
	public float chanceType0;
	public float chanceType1;
	public float chanceType2;
	public float chanceType3;
	public float chanceType4;
	
	public bool findSolutions;
	
	public bool useConnectedForTyping;
	
	public bool isUnlocked;
	
	public List<GridPos> wallPositions;
	public List<GridPos> deathFieldPositions;
	public List<GridPos> colorChangerPositions;
	
	public List<GridPos> blackHolePositions;
	public List<GridPos> wormHolePositions;
	public List<GridPos> magneticFieldPositions;
	
	public List<GridPos> stones;
	
	public List<GridPos> solution1;
	public List<GridPos> solution2;
	public List<GridPos> solution3;
	
	/// <summary>
	/// The parser keeps these in ascending order, and stores a lone -1 when none are given.
	/// </summary>
	public List<int> scores;

}
