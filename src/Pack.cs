/*
 * A Unity component for one pack of mine levels. On Start it loads or creates the pack's saved
 * state, adds level states for any configs that have none, and fills the level container. It then
 * shows either the levels or a lock with the coins the previous pack still needs. The pack unlocks
 * once previousPack.state.earnedCoins reaches requiredStars, and a finished coin video can add
 * keys and unlock it. Level lookups index levels and state.levelStates by the same position, so
 * the two lists must stay aligned.
 */
using System.Linq;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using UnityEngine.UI;
using DG.Tweening;

public class Pack : MonoBehaviour {

	/// <summary>
	/// Serialized per-pack progress, kept in CloudKitStorage.savegame.packStates and matched to a
	/// pack by id equal to filename.
	/// </summary>
	[Serializable]
	public class PackState {
		public string id;
		public bool unlocked = false;
		public bool isComplete = false;
		public int earnedCoins = 0;
		public List<MineState> levelStates = new List<MineState>();

	}

	public int packNumber;
	public int levelNumber;
	public int requiredStars;
	public string filename;
	public bool unlocked;
	public bool tutorial;
	public bool laterTutorial;
	public LevelContainer levelsContainer;
	public TextMesh starsCounter;
	public TextMesh requiredStarsCounter;
	public GameObject lockedContainer;
	public int levelsPerRow = 4;
	public GameObject countPuffPrefab;

	/// <summary>
	/// Static, so it is shared by every Pack; it holds the packNumber that earns the reward, or -1
	/// for none, and is reset once that pack handles the event.
	/// </summary>
	public static int watchedCoinVideoForPack = -1;

	private bool transitioningToLevelsContainer = false;

	public List<MineConfig> levels;
	public PackState state;
	public Pack previousPack = null;
	private int stars = 0;

	private void Awake () {}

	/// <summary>
	/// Load runs first because InitializeLevels and the star counter read levels and stars; as a
	/// coroutine, a locked pack waits half a second before showing its remaining count.
	/// </summary>
	IEnumerator Start () {
		Load();
		if(levelsContainer) {
			levelsContainer.InitializeLevels(this, levels, levelsPerRow);
		}
		if(!tutorial) {
			starsCounter.text = "" + stars + "/" +  levels.Count;
		}
		CheckIfUnlocked();
		Eventz.OnWon.Observer += () => Save();
		Eventz.OnCoinVideoFinished.Observer += () => {
			if(packNumber == watchedCoinVideoForPack) {
				// Remaining coins before the reward, used as the tween's start; with requiredStars
				// 10 and 4 earned it is 6, and the counter then counts down to 6 minus
				// EARNED_KEYS.
				var coinsBefore = requiredStars - previousPack.state.earnedCoins;
				
				Pack.watchedCoinVideoForPack = -1;
				previousPack.state.earnedCoins+= Constants.EARNED_KEYS;
				previousPack.SaveLocally();

				// If the pack unlocked, the lock and its counter were already destroyed, so the
				// counter only animates while still locked.
				if(!CheckIfUnlocked()) {
					var countPuff = (GameObject)Instantiate(countPuffPrefab, countPuffPrefab.transform.position, Quaternion.identity);
					DOTween.To(() => coinsBefore, nc => {coinsBefore = nc; requiredStarsCounter.text = "" + nc;}, requiredStars - previousPack.state.earnedCoins, 0.5f)
					.SetEase(Ease.Linear);
				}
				Save();
			}
		};
		Eventz.OnLost.Observer += Save;
		if(tutorial && CloudKitStorage.savegame.score.firstTime) {
			LoadTutorialLevel();
		}

		if(state.unlocked || unlocked) {
			Destroy(lockedContainer);
		} else {
			levelsContainer.gameObject.SetActive(false);
			starsCounter.transform.parent.gameObject.SetActive(false);
			var blub = new WaitForSeconds(0.5f);
			yield return blub;
			requiredStarsCounter.text = "" + (requiredStars - previousPack.state.earnedCoins);
		}

	}

	private bool CheckIfUnlocked() {
		// Without a previousPack, coins can never unlock this pack.
		if(previousPack && previousPack.state.earnedCoins >= requiredStars) {
			state.unlocked = true;
			SaveLocally();

			Destroy(lockedContainer);

			levelsContainer.gameObject.SetActive(true);
			starsCounter.transform.parent.gameObject.SetActive(true);
			return true;
		}
		return false;
	}

	private void Load() {
		if(CloudKitStorage.savegame.packStates.Count > 0) {
			// Only the first state whose id matches filename is used.
			var list = CloudKitStorage.savegame.packStates.Where(state => state.id == filename).ToList();
			if(list.Count > 0) {
				state = list[0];
			} else {
				Reset();
			}
		} else {
			Reset();
		}

		levels = Mines.LoadLevels(this.filename + "_level_configs", string.Empty);

		// Levels without a saved state are seeded from their configs.
		foreach(var level in levels.Skip(state.levelStates.Count).ToList()) {
			state.levelStates.Add(new MineState(level.isUnlocked, 0));
		}
		try {
			CloudKitStorage.SaveLocally(state, filename);
		} catch(Exception e) {
			print (e);
		}
		// stars is added to, not reset, so this sum is only right when Load runs once.
		if (!tutorial) {
			state.levelStates.ForEach (state => {
				stars += state.stars;	
			});
		}
	}

	private void Reset() {
		state = new PackState();
		state.id = filename;
		state.unlocked = unlocked;
		state.isComplete = false;
		state.levelStates = new List<MineState>();
	}

	public void SaveLocally() {
		try {
			CloudKitStorage.SaveLocally(state, filename);
		} catch(Exception e) {
			print (e);
		}
	}

	public void Save() {
		try {
			CloudKitStorage.Save(state, filename);
		} catch(Exception e) {
			print (e);
		}
	}

	private void CheckIfComplete() {
		var complete = true;
		state.levelStates.ForEach (state => {
			// An empty levelStates list counts as complete.
			complete = complete && state.isUnlocked;
			});
		if(complete) {
			Eventz.Achievements[levelNumber].Emit();
			state.isComplete = true;
		}
	}

	public MineConfig GetLevel(int levelIndex) {
		return levels[levelIndex];
	}

	public MineState GetState(int levelIndex) {
		return state.levelStates[levelIndex];
	}

	public MineState GetNextState(int currentLevelIndex) {
		return state.levelStates[currentLevelIndex+1];
	}

	public MineConfig GetNextMine(int currentLevelIndex) {
		return levels[currentLevelIndex+1];
	}

	public bool IsMineUnlocked(int levelIndex) {
		if(levelIndex < levels.Count) {
			if(state.unlocked) {
				return state.levelStates[levelIndex].isUnlocked;
			}
		}
		return false;
	}

	/// <summary>
	/// Not simply the inverse of IsMineUnlocked: both return false for an index past the end or a
	/// locked pack.
	/// </summary>
	public bool IsMineLocked(int levelIndex) {
		if(levelIndex < levels.Count) {
			if(state.unlocked) {
				return !state.levelStates[levelIndex].isUnlocked;
			}
		}
		return false;
	}

	public void UnlockNext(int currentLevelIndex) {
		// On the last level nothing is unlocked; the completion check runs instead, only until the
		// pack is marked complete.
		if(currentLevelIndex + 1 < levels.Count) {
			state.levelStates[currentLevelIndex+1].isUnlocked = true;
		} else {
			if(!state.isComplete) {
				CheckIfComplete();
			}
		}
	}

	public void LoadTutorialLevel () {
		// Needs a Mine component on the same GameObject and at least one level config.
		this.GetComponent<Mine>().Init(this, levels[0], 0);
		Score.currentMine = this.GetComponent<Mine>();
		Eventz.OnStartTutorial.Emit();
		MainMenuManager.haveAlreadyBeenInLevelsMenu = false;
	}
}
