/*
 * Holds one level's configuration and saved state within a pack, advances to the next level,
 * decides win or loss from the board pieces, awards the star and coin, and picks hint steps. Init
 * sets up a pack level; a level editor mine instead gets index -1 and its own state in Start, and
 * its pack calls are skipped.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

public class Mine : MonoBehaviour {
	[HideInInspector]
	public MineConfig config;
	[HideInInspector]
	public MineState state;
	[HideInInspector]
	public bool loaded = false;

	public int levelIndex;
	public bool isLevelEditorMine;
	public Pack pack;

	void Start() {
		if(isLevelEditorMine) {
			levelIndex = -1;
		}

		if(isLevelEditorMine) {
			state = new MineState(true, levelIndex);
			loaded = true;
		}
	}

	public void Init(Pack pack, MineConfig level, int levelIndex) {
		this.pack = pack;
		this.levelIndex = levelIndex;
		config = level;
		state = pack.GetState(levelIndex);
		loaded = true;
	}

	public void LoadNextMine() {
		// Editor mines have no pack, so Next plays the same level again.
		if(isLevelEditorMine) {
			return;
		}
		// Both lookups use the index before it advances, so these lines must stay in this order.
		config = pack.GetNextMine(levelIndex);
		state = pack.GetNextState(levelIndex);
		levelIndex++;
	}

	public bool IsNextMineUnlocked() {
		if(isLevelEditorMine) {
			return true;
		}
		return pack.IsMineUnlocked(levelIndex + 1);
	}

	public bool IsNextMineLocked() {
		if(isLevelEditorMine) {
			return true;
		}
		return pack.IsMineLocked(levelIndex + 1);
	}


	public void CheckIfWonOrLost(Action<bool, bool> cb) {
		bool playableNeighborExists = false;
		int remainingPlayableTile = 0;
		// Won means no live, non-wall playable tile remains; lost means no live, non-wall piece
		// has a playable neighbor. Both are passed as computed, so a win can come with lost also
		// true, and the next level is unlocked before the callback.
		foreach(GridAware ga in GameManager.currentBoard.pushers) {
			if(!ga.dead && !ga.isWall) {
				if(ga.HasPlayableNeighbor()) {
					playableNeighborExists = true;
				}
				if(ga.isPlayable && !ga.dead) {
					remainingPlayableTile++;
				}
			}
		}
		bool won = remainingPlayableTile == 0;
		bool lost = !playableNeighborExists;
		if(won) {
			won = true;
			UnlockNext();
		} else if(lost) {
			lost = true;
		}
		cb(won, lost);
	}

	public void Score(int score) {
		if(config.minNumSolutions > 0) {
			// A coin is given only the first time the star is earned, and editor mines have no
			// pack to earn it for; a worse score later keeps the earned star.
			if(score <= config.scores[0]) { // new record
				if(state.stars == 0 && !isLevelEditorMine) {
					pack.state.earnedCoins++;
				}
				state.stars = 1;
			}

			// Reflects only this play: with scores[0] at 5, five moves give 1 and six give 0.
			if(score <= config.scores[0]) {
				GameManager.stars = 1;
			} else {
				GameManager.stars = 0;
			}

			print("moves: " + score + " best rating: " + state.stars);
		}
	}

	public List<MineConfig.GridPos> GetHintSteps() {
		List<MineConfig.GridPos> solution;
		// An alternative solution is used only when it is non-empty and no longer than
		// minNumSolutions; the first half, rounded up, is returned, so 7 steps give 4 and 6 give
		// 3.
		if(!ReferenceEquals(config.solution3, null) && config.solution3.Count > 0 && config.solution3.Count <= config.minNumSolutions) {
			solution = config.solution3;
		} else if(!ReferenceEquals(config.solution2, null) && config.solution2.Count > 0 && config.solution2.Count <= config.minNumSolutions) {
			solution = config.solution2;
		} else {
			solution = config.solution1;
		}
		int halfRoundedUpLength = (solution.Count % 2 == 0)? solution.Count / 2 : (solution.Count / 2) + 1;
		return solution.Take(halfRoundedUpLength).ToList();
	}

	public void Unlock() {
		state.isUnlocked = true;
	}

	public void UnlockNext() {
		if(!isLevelEditorMine) {
			pack.UnlockNext(levelIndex);
		}
	}
}
