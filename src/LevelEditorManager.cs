/*
 * Edits a level layout on a fixed 19 by 8 grid of scene objects and converts it to and from the
 * semicolon-separated level string kept in persistent storage. Awake rebuilds the grid from the
 * saved string. Buttons call the static methods to place, delete and shift objects, and
 * ExtractLevelString reads the grid back into a string that the save and launch methods parse with
 * Mines.ExtractConfig. Every static method works through the instance stored in _ by Awake. A
 * stored solution, when non-empty, replaces the tail of the level string.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelEditorManager : MonoBehaviour {

	public InputField fillRate;
	public InputField t0;
	public InputField t1;
	public InputField t2;
	public InputField t3;
	public InputField t4;
	public InputField dfb;
	public InputField clicks;
	public InputField levelInput;

	public GameObject wallPrefab;
	public GameObject placeholderPrefab;
	public GameObject colorChanger1Prefab;
	public GameObject colorChanger2Prefab;
	public GameObject colorChanger3Prefab;
	public GameObject colorChanger4Prefab;
	public GameObject colorChanger5Prefab;
	public GameObject blackHolePrefab;
	public GameObject wormHolePrefab;
	public GameObject magneticFieldPrefab;
	public GameObject dot1Prefab;
	public GameObject dot2Prefab;
	public GameObject dot3Prefab;
	public GameObject dot4Prefab;
	public GameObject dot5Prefab;

	/// <summary>
	/// The palette entry whose prefab CellSelected places; it is set only through PrefabSelected
	/// and must be set before a cell is clicked outside delete mode.
	/// </summary>
	public static Selectable selected;

	/// <summary>
	/// Editor size in cells; grid, the clearing loops, the shifts and ExtractLevelString all index
	/// 0..width-1 by 0..height-1.
	/// </summary>
	static int width = 19;
	static int height = 8;

	/// <summary>
	/// Holds the object at each cell, indexed by its rounded local x and y. A null or destroyed
	/// entry is an empty cell, which is written out as a hole when it lies inside the level's
	/// bounds.
	/// </summary>
	public static GameObject[,] grid;

	/// <summary>
	/// When true, clicking a cell removes its object instead of placing the selected prefab.
	/// </summary>
	public static bool delete;
	/// <summary>
	/// Written into the level string's connected field; loaded from useConnectedForTyping and
	/// flipped by ToggleConnected.
	/// </summary>
	public static bool connected;
	public static string level;
	/// <summary>
	/// Stored solution text; null or empty means the level string is used just as
	/// ExtractLevelString builds it.
	/// </summary>
	public static string solution = null;

	public static MineConfig config;
	/// <summary>
	/// The scene instance, set in Awake, through which the static methods reach the input fields,
	/// the mine and the parent transform.
	/// </summary>
	static LevelEditorManager _;
	public Mine mine;

	/// <summary>
	/// Set by the three launch methods before they load the game scene, and cleared again by
	/// MainMenuManager.Awake.
	/// </summary>
	public static bool export;

	void Awake () {
		_ = this;

		// The static array is replaced on every scene load, so entries left from an earlier editor
		// visit, whose objects Unity has destroyed, are dropped.
		grid = new GameObject[width, height];

		// A null result skips the whole block, so the input fields keep their scene values.
		level = Serializer.Load<string> (Application.persistentDataPath + "/leveleditor");
		if (level != null) {
			solution = Serializer.Load<string> (Application.persistentDataPath + "/leveleditor-solution");
			if (solution != null && solution != string.Empty) {
				// The saved level's last three fields (stones, scores, solutions) are replaced by the
				// stored solution, which holds the stones with their scores and solutions.
				level = WithSolution (level);
			}

			levelInput.text = level;

			config = Mines.ExtractConfig (level);
			// InvariantCulture keeps the field text the same whatever the device's locale is.
			fillRate.text = config.chanceOfPusher.ToString (CultureInfo.InvariantCulture);
			t0.text = config.chanceType0.ToString (CultureInfo.InvariantCulture);
			t1.text = config.chanceType1.ToString (CultureInfo.InvariantCulture);
			t2.text = config.chanceType2.ToString (CultureInfo.InvariantCulture);
			t3.text = config.chanceType3.ToString (CultureInfo.InvariantCulture);
			t4.text = config.chanceType4.ToString (CultureInfo.InvariantCulture);
			dfb.text = "" + config.distanceFromBorder;
			clicks.text = "" + config.mountClicks;
			connected = config.useConnectedForTyping;
		}

		// config is static, so this also runs when nothing was loaded but an earlier visit left a
		// parsed config. Each cell gets at most one object: the lists are tried as walls, death
		// fields, color changers, black holes, wormholes, magnetic fields, then stones, and the
		// first list with an entry at the cell wins.
		if (!object.ReferenceEquals(config, null)) {
			for (int gaX = 0; gaX < width; gaX++) {
				for (int gaY = 0; gaY < height; gaY ++) {

					bool skip = false;
					config.wallPositions.ForEach (ga => {
						if (ga.x == gaX && ga.y == gaY) {
							GameObject item = Instantiate (wallPrefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
							item.transform.parent = transform;
							item.transform.localPosition = new Vector3(gaX, gaY, 13);
							grid[(int)ga.x, (int)ga.y] = item;
							skip = true;
						}
					});
					if (skip) {
						continue;
					}

					// A death field leaves the cell null, so ExtractLevelString later writes it
					// into the holes list if it lies inside the level's bounds.
					config.deathFieldPositions.ForEach (ga => {
						if (ga.x == gaX && ga.y == gaY) {
							skip = true;
						}
					});
					if (skip) {
						continue;
					}

					config.colorChangerPositions.ForEach (ga => {
						if (ga.x == gaX && ga.y == gaY) {
							GameObject item;
							// Types 0 to 3 pick the first four prefabs; any other value falls
							// through to the fifth.
							if (ga.type == 0) {
								item = Instantiate (colorChanger1Prefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
								item.transform.parent = transform;
								item.transform.localPosition = new Vector3(gaX, gaY, 13);
							}
							else if (ga.type == 1) {
								item = Instantiate (colorChanger2Prefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
								item.transform.parent = transform;
								item.transform.localPosition = new Vector3(gaX, gaY, 13);
							} 
							else if (ga.type == 2) {
								item = Instantiate (colorChanger3Prefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
								item.transform.parent = transform;
								item.transform.localPosition = new Vector3(gaX, gaY, 13);
							}
							else if (ga.type == 3) {
								item = Instantiate (colorChanger4Prefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
								item.transform.parent = transform;
								item.transform.localPosition = new Vector3(gaX, gaY, 13);
							} else {
								item = Instantiate (colorChanger5Prefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
								item.transform.parent = transform;
								item.transform.localPosition = new Vector3(gaX, gaY, 13);
							}
							grid[(int)ga.x, (int)ga.y] = item;
							skip = true;
						}
					});
					if (skip) {
						continue;
					}

					config.blackHolePositions.ForEach (ga => {
						if (ga.x == gaX && ga.y == gaY) {
							GameObject item = Instantiate (blackHolePrefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
							item.transform.parent = transform;
							item.transform.localPosition = new Vector3(gaX, gaY, 13);
							grid[(int)ga.x, (int)ga.y] = item;
							skip = true;
						}
					});
					if (skip) {
						continue;
					}

					config.wormHolePositions.ForEach (ga => {
						if (ga.x == gaX && ga.y == gaY) {
							GameObject item = Instantiate (wormHolePrefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
							item.transform.parent = transform;
							item.transform.localPosition = new Vector3(gaX, gaY, 13);
							grid[(int)ga.x, (int)ga.y] = item;
							skip = true;
						}
					});
					if (skip) {
						continue;
					}

					config.magneticFieldPositions.ForEach (ga => {
						if (ga.x == gaX && ga.y == gaY) {
							GameObject item = Instantiate (magneticFieldPrefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
							item.transform.parent = transform;
							item.transform.localPosition = new Vector3(gaX, gaY, 13);
							grid[(int)ga.x, (int)ga.y] = item;
							skip = true;
						}
					});
					if (skip) {
						continue;
					}

					config.stones.ForEach (ga => {
						if (ga.x == gaX && ga.y == gaY) {
							GameObject prefab;							
							// Same type mapping as the color changers: 0 picks dot1Prefab, 3 picks
							// dot4Prefab and any other value picks dot5Prefab.
							if (ga.type == 0) {
								prefab = dot1Prefab;
							}
							else if (ga.type == 1) {
								prefab = dot2Prefab;
							}
							else if (ga.type == 2) {
								prefab = dot3Prefab;
							}
							else if (ga.type == 3) {
								prefab = dot4Prefab;
							} else {
								prefab = dot5Prefab;
							}
							GameObject item = Instantiate (prefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
							item.transform.parent = transform;
							item.transform.localPosition = new Vector3(gaX, gaY, 13);
							grid[(int)ga.x, (int)ga.y] = item;
							skip = true;
						}
					});
					if (skip) {
						continue;
					}

					// Remaining cells inside config.width by config.height become placeholders,
					// and cells outside stay null. Example: with width 10, cell (12, 3) gets
					// nothing.
					if (gaX < config.width && gaY < config.height) {
						GameObject item = Instantiate (placeholderPrefab, new Vector3(gaX, gaY, 13), Quaternion.identity);
						item.transform.parent = transform;
						item.transform.localPosition = new Vector3(gaX, gaY, 13);
						grid[gaX, gaY] = item;
					}
				}
			}
		}
	}

	/// <summary>
	/// The level's fields before its stones, scores and solutions, followed by the stored solution,
	/// which holds the stones with their scores and solutions.
	/// </summary>
	static string WithSolution (string level) {
		// A string built by ExtractLevelString has 26 fields, so this keeps fields 0 to 22 and
		// drops the dots field and the two empty fields after it. A string with fewer than 23
		// fields makes string.Join throw ArgumentOutOfRangeException.
		return string.Join (";", level.Split (';'), 0, 23) + ";" + solution;
	}

	/// <summary>
	/// Toggles delete mode; the next palette pick turns it off again.
	/// </summary>
	public static void DeleteButtonSelected () {
		delete = !delete;
	}
	public static void PrefabSelected (Selectable selected) {
		LevelEditorManager.selected = selected;
		delete = false;
	}

	/// <summary>
	/// Clears every cell, empties the stored solution, then saves the empty layout. With no
	/// objects, actualWidth and actualHeight stay 0, so the saved string has no walls, holes or
	/// dots.
	/// </summary>
	public static void DeleteLevel () {
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				// Unity's bool conversion is false for both null and already destroyed objects, so
				// either kind is skipped.
				if (grid[i, j]) {
					Destroy (grid[i, j].gameObject);
				}
				grid[i, j] = null;
			}
		}
		DeleteSolution ();
		SaveLevel ();
	}
	/// <summary>
	/// Saves an empty string, which the non-empty checks treat the same as no solution; the input
	/// field is then rebuilt from the grid with no solution tail.
	/// </summary>
	public static void DeleteSolution () {
		Serializer.Save<string> (string.Empty, Application.persistentDataPath + "/leveleditor-solution");
		solution = null;
		_.levelInput.text = ExtractLevelString ();
	}
	/// <summary>
	/// Only the text field and config change; nothing is written to storage until a save or a
	/// launch.
	/// </summary>
	public static void ToggleConnected () {
		connected = !connected;

		string level = ExtractLevelString ();
		// The same swap of the last three fields as on load attaches the stored solution.
		if (solution != null && solution != string.Empty) {
			level = WithSolution (level);
		}
		_.levelInput.text = level;
		config = Mines.ExtractConfig (level);
	}

	public static void CellSelected (Transform cell) {
		// Grid indices come from the cell's local position, matching how every placed object sits
		// under this transform; a position that rounds outside 0..18 by 0..7 throws
		// IndexOutOfRangeException.
		int x = (int)Mathf.Round (cell.localPosition.x);
		int y = (int)Mathf.Round (cell.localPosition.y);
		print(x+", "+y);
		if (delete) {
			if (grid[x, y]) {
				Destroy (grid[x, y].gameObject);
				grid[x, y] = null;
			}
		} else {
			// Placing over an occupied cell destroys the old object first, so each cell keeps one
			// object.
			if (grid[x, y]) {
				Destroy (grid[x, y].gameObject);
			}
			GameObject item = Instantiate (selected.prefab, cell.position, Quaternion.identity);
			item.transform.parent = _.transform;
			item.transform.localPosition = cell.localPosition;
			grid[x, y] = item;
		}
	}

	/// <summary>
	/// Columns are walked from the right edge, so each object moves into a cell that has already
	/// been emptied. The whole edge column is checked first, so any object in it ends the method
	/// before anything moves and the layout never shifts in part. Example: objects at (17,2) and
	/// (16,2) move to (18,2) and (17,2).
	/// </summary>
	public static void ShiftRight () {
		for (int i = width - 1; i >= 0; i--) {
			for (int j = height - 1; j >= 0; j--) {
				GameObject obj = grid[i, j];
				if (obj && i < width - 1) {
					grid[i + 1, j] = obj;
					grid[i, j] = null;
					obj.transform.localPosition += Vector3.right;
				} else if (obj && i == width - 1) {
					return;
				}
			}
		}
	}
	/// <summary>
	/// Mirror of ShiftRight that starts from column 0, so any object in that column blocks the
	/// whole shift.
	/// </summary>
	public static void ShiftLeft () {
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				GameObject obj = grid[i, j];
				if (obj && i > 0) {
					grid[i - 1, j] = obj;
					grid[i, j] = null;
					obj.transform.localPosition += Vector3.left;
				} else if (obj && i == 0) {
					return;
				}
			}
		}
	}
	/// <summary>
	/// Mirror of ShiftRight over rows that starts from the top row, height - 1.
	/// </summary>
	public static void ShiftUp () {
		for (int j = height - 1; j >= 0; j--) {
			for (int i = width - 1; i >= 0; i--) {
				GameObject obj = grid[i, j];
				if (obj && j < height - 1) {
					grid[i, j + 1] = obj;
					grid[i, j] = null;
					obj.transform.localPosition += Vector3.up;
				} else if (obj && j == height - 1) {
					return;
				}
			}
		}
	}
	/// <summary>
	/// Mirror of ShiftUp that starts from row 0, so any object in that row blocks the whole shift.
	/// </summary>
	public static void ShiftDown () {
		for (int j = 0; j < height; j++) {
			for (int i = 0; i < width; i++) {
				GameObject obj = grid[i, j];
				if (obj && j > 0) {
					grid[i, j - 1] = obj;
					grid[i, j] = null;
					obj.transform.localPosition += Vector3.down;
				} else if (obj && j == 0) {
					return;
				}
			}
		}
	}
	/// <summary>
	/// Launches the game scene with the current grid. The saved string carries the solution tail
	/// when one exists, while level keeps the string without it. Unlike Solve and Play, it leaves
	/// findSolutions untouched.
	/// </summary>
	public static void BuildRandomLevel () {
		export = true;

		string levelString = ExtractLevelString ();
		level = levelString;
		if (solution != null && solution != string.Empty) {
			levelString = WithSolution (levelString);
		}
		_.levelInput.text = levelString;
		config = Mines.ExtractConfig (levelString);
		Serializer.Save<string> (levelString, Application.persistentDataPath + "/leveleditor");

		// The mine is handed over through the static Score.currentMine, which persists across the
		// scene load.
		_.mine.config = config;
		Score.currentMine = _.mine;
		SceneManager.LoadScene (1);
	}
	/// <summary>
	/// Same steps as BuildRandomLevel, then sets findSolutions and sets minNumSolutions to 1 on the
	/// mine's config.
	/// </summary>
	public static void Solve () {
		export = true;

		string levelString = ExtractLevelString ();
		level = levelString;
		if (solution != null && solution != string.Empty) {
			levelString = WithSolution (levelString);
		}
		_.levelInput.text = levelString;
		config = Mines.ExtractConfig (levelString);
		Serializer.Save<string> (levelString, Application.persistentDataPath + "/leveleditor");

		_.mine.config = config;
		Score.currentMine = _.mine;
		Score.currentMine.config.findSolutions = true;
		Score.currentMine.config.minNumSolutions = 1;
		SceneManager.LoadScene (1);
	}
	/// <summary>
	/// No solution tail is attached, so this save overwrites any merged string with the plain one;
	/// the separate solution file is kept and is merged back in on the next Awake.
	/// </summary>
	public static void Play () {
		export = true;

		string levelString = ExtractLevelString ();
		print ("saving level: " + levelString);

		level = levelString;

		_.levelInput.text = levelString;
		config = Mines.ExtractConfig (levelString);
		Serializer.Save<string> (levelString, Application.persistentDataPath + "/leveleditor");

		_.mine.config = config;
		Score.currentMine = _.mine;
		Score.currentMine.config.findSolutions = false;
		SceneManager.LoadScene (1);
	}

	/// <summary>
	/// Uses the text field as typed instead of the grid, so hand edits to the string take effect;
	/// nothing is saved.
	/// </summary>
	public static void CalculateDifficulty () {
		string levelString = _.levelInput.text;
		level = levelString;
		config = Mines.ExtractConfig (levelString);
		_.mine.config = config;
		Score.currentMine = _.mine;
		GameManager.calculateDifficulty = true;
		SceneManager.LoadScene (1);
	}

	/// <summary>
	/// Writes the text field verbatim, so a hand-edited string replaces the saved one; SaveLevel
	/// rebuilds from the grid instead.
	/// </summary>
	public static void Save () {
		string levelString = _.levelInput.text;
		Serializer.Save<string> (levelString, Application.persistentDataPath + "/leveleditor");
	}

	public static void SaveLevel () {
		string levelString = ExtractLevelString ();
		_.levelInput.text = levelString;
		config = Mines.ExtractConfig (levelString);
		print ("saving level: " + levelString);
		Serializer.Save<string> (levelString, Application.persistentDataPath + "/leveleditor");
	}

	/// <summary>
	/// Replaces every cell, occupied or not, so a later extract gives bounds 19 by 8 and no holes;
	/// these objects sit at local z 0, unlike the z 13 used in Awake.
	/// </summary>
	public static void FillWithPlaceholders (GameObject phPrefab) {
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (grid[i, j]) {
					Destroy (grid[i, j].gameObject);
				}

				GameObject item = Instantiate (phPrefab, Vector3.zero, Quaternion.identity);
				item.transform.parent = _.transform;
				item.transform.localPosition = new Vector3(i, j, 0);
				grid[i, j] = item;
			}
		}
	}

	/// <summary>
	/// Each %-name in the template is replaced in turn, and fields without a name, such as the
	/// leading -1 values, are copied as they are. Input field text goes in as typed.
	/// </summary>
	static string ExtractLevelString () {
		string text = "-1;-1;%width;%height;%clicks;%connected;%fill;%walls;%holes;%colorChangers;%blackHoles;%wormHoles;%magneticFields;true;%dfb;%t1;%t2;%t3;%t4;%t5;%nSolutions;-1;true;%dots;;";

		// Bounds are one past the largest occupied index in each direction, and any object counts
		// toward them.
		int actualWidth = 0;
		int actualHeight = 0;

		string walls = "";
		string holes = "";

		string colorChangers = "";
		string blackHoles = "";
		string wormHoles = "";
		string magneticFields = "";

		int nSolutions = 2;

		string dots = "";

		// The scan goes column by column, so each list is ordered by x and then y. Plain items are
		// written as x,y and typed ones as x,y,t with t from 0 to 4, with entries joined by '/'.
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				GameObject obj = grid[i, j];
				if (obj) {
					if (i >= actualWidth) {
						actualWidth = i + 1;
					}
					if (j >= actualHeight) {
						actualHeight = j + 1;
					}

					// Every grid object must carry an Item. Flags are tried in this order and the
					// first true one wins; an object whose checked flags are all false adds only
					// to the bounds.
					Item item = obj.GetComponent<Item> ();
					if (item.isWall) {
						walls += (walls.Length > 0 ? "/" : string.Empty) + i + "," + j;
					}
					 else if (item.isColorChanger1) {
						colorChangers += (colorChangers.Length > 0 ? "/" : string.Empty) + i + "," + j + ",0";
					} else if (item.isColorChanger2) {
						colorChangers += (colorChangers.Length > 0 ? "/" : string.Empty) + i + "," + j + ",1";
					} else if (item.isColorChanger3) {
						colorChangers += (colorChangers.Length > 0 ? "/" : string.Empty) + i + "," + j + ",2";
					} else if (item.isColorChanger4) {
						colorChangers += (colorChangers.Length > 0 ? "/" : string.Empty) + i + "," + j + ",3";
					} else if (item.isColorChanger5) {
						colorChangers += (colorChangers.Length > 0 ? "/" : string.Empty) + i + "," + j + ",4";
					}
					 else if (item.isBlackHole) {
						blackHoles += (blackHoles.Length > 0 ? "/" : string.Empty) + i + "," + j;
					} else if (item.isWormHole) {
						wormHoles += (wormHoles.Length > 0 ? "/" : string.Empty) + i + "," + j;
					} else if (item.isMagneticField) {
						magneticFields += (magneticFields.Length > 0 ? "/" : string.Empty) + i + "," + j;
					}
					else if (item.isDot1) {
						dots += (dots.Length > 0 ? "/" : string.Empty) + i + "," + j + ",0";
						print (i + "," + j + ",0");
					}
					else if (item.isDot2) {
						dots += (dots.Length > 0 ? "/" : string.Empty) + i + "," + j + ",1";
						print (i + "," + j + ",1");
					}
					else if (item.isDot3) {
						dots += (dots.Length > 0 ? "/" : string.Empty) + i + "," + j + ",2";
						print (i + "," + j + ",2");
					}
					else if (item.isDot4) {
						dots += (dots.Length > 0 ? "/" : string.Empty) + i + "," + j + ",3";
						print (i + "," + j + ",3");
					}
					else if (item.isDot5) {
						dots += (dots.Length > 0 ? "/" : string.Empty) + i + "," + j + ",4";
						print (i + "," + j + ",4");
					}
				}
			}
		}

		// Example: objects at (0,0) and (2,1) give width 3 and height 2, and the four empty cells
		// (0,1), (1,0), (1,1) and (2,0) become holes.
		for (int i = 0; i < actualWidth; i++) {
			for (int j = 0; j < actualHeight; j++) {
				GameObject obj = grid[i, j];
				if (!obj) {
					holes += (holes.Length > 0 ? "/" : string.Empty) + i + "," + j;
				}
			}
		}

		text = text.Replace ("%width", "" + actualWidth);
		text = text.Replace ("%height", "" + actualHeight);
		text = text.Replace ("%clicks", "" + _.clicks.text);
		text = text.Replace ("%connected", connected ? "true" : "false");
		text = text.Replace ("%fill", _.fillRate.text);
		text = text.Replace ("%walls", walls);
		text = text.Replace ("%holes", holes);
		text = text.Replace ("%colorChangers", colorChangers);
		text = text.Replace ("%blackHoles", blackHoles);
		text = text.Replace ("%wormHoles", wormHoles);
		text = text.Replace ("%magneticFields", magneticFields);
		// Input fields t0 to t4 fill the template's %t1 to %t5.
		text = text.Replace ("%t1", _.t0.text);
		text = text.Replace ("%t2", _.t1.text);
		text = text.Replace ("%t3", _.t2.text);
		text = text.Replace ("%t4", _.t3.text);
		text = text.Replace ("%t5", _.t4.text);
		text = text.Replace ("%dfb", _.dfb.text);
		// nSolutions stays fixed at 2 here.
		text = text.Replace ("%nSolutions", "" + nSolutions);
		text = text.Replace ("%dots", dots);

		return text;
	}
}
