/*
 * Drives the game from text commands in place of a player. Start registers the three scene
 * builders and loads the main menu, and Execute parses one line into simulated input followed by
 * engine frames. Tap and Drag convert world points to screen points through the main camera and
 * step frames so that press and release fall in different frames. Find and CellPosition turn names
 * and grid coordinates into world points, and Show prints visible texts, the board and playing
 * audio. Every input helper advances frames itself, so commands simply run one after another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: registers the three scenes by build index, starts at scene 0, runs
/// frames and turns commands into taps, drags, keys and typing.
/// </summary>
public static class Host {
	public static void Start() {
		Engine.RegisterScene(0, MainMenuScene.Build);
		Engine.RegisterScene(1, GameScene.Build);
		Engine.RegisterScene(2, EditorScene.Build);
		Engine.LoadScene(0);
	}

	/// <summary>Runs one command line; false when the session should end.</summary>
	public static bool Execute(string line) {
		// Splitting drops empty words, so extra spaces are harmless and a blank line changes
		// nothing and keeps the session going.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try {
			switch (w[0]) {
				case "wait": Wait(F(w[1])); break;
				// This guarded case must come before the plain tap. With two numeric words it taps
				// a world point; a name such as Play fails TryParse and falls through.
				case "tap" when w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x):
					Tap(new Vector3(x, F(w[2]))); break;
				// An optional third word picks the n-th match, so "tap Back 2" taps the second
				// shown Back.
				case "tap": Tap(Find(w[1], w.Length > 2 ? int.Parse(w[2]) : 1)); break;
				case "cell": Tap(CellPosition(int.Parse(w[1]), int.Parse(w[2]))); break;
				case "drag": Drag(new Vector3(F(w[1]), F(w[2])), new Vector3(F(w[3]), F(w[4]))); break;
				case "wheel":
					Input.Scroll(F(w[1]));
					Frames(1);
					break;
				case "key":
					// Words after the key are modifiers: "shift" maps to LeftShift and any other
					// word to LeftControl. The key name parses case-insensitively.
					Input.PressKey(Enum.Parse<KeyCode>(w[1], true), w.Skip(2).Select(m => m == "shift" ? KeyCode.LeftShift : KeyCode.LeftControl).ToArray());
					Frames(1);
					break;
				// The text is cut from the trimmed line rather than from w, so spaces inside it
				// survive; "type LevelText a b" sets "a b".
				case "type": Type(w[1], line.Trim().Substring(line.Trim().IndexOf(w[1]) + w[1].Length).Trim()); break;
				case "show": Console.Write(Show()); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException) {
			Console.WriteLine("cannot do '" + line.Trim() + "': " + e.Message);
		}
		// A command that makes the engine quit also ends the session.
		return !Engine.quit;
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	public static void Frames(int n) {
		// Stepping stops early once Engine.quit is set.
		for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
	}

	/// <summary>
	/// Frames run at 60 per second, so 0.5 s gives 30 frames and 0.01 s rounds to 1.
	/// </summary>
	public static void Wait(float seconds) => Frames((int)Math.Round(seconds * 60));

	/// <summary>Presses at a world point in one frame and releases in the next, through the EventSystem.</summary>
	public static void Tap(Vector3 world) {
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
		Input.SetMouseButton(true);
		Frames(1);
		Input.SetMouseButton(false);
		Frames(1);
	}

	public static void Drag(Vector3 from, Vector3 to) {
		Input.mousePosition = Camera.main.WorldToScreenPoint(from);
		Input.SetMouseButton(true);
		Frames(1);
		// Ten steps at 10 % to 100 % of the way, so the last one lands exactly on to; a drag takes
		// 12 frames in all.
		for (int i = 1; i <= 10; i++) {
			Input.mousePosition = Camera.main.WorldToScreenPoint(Vector3.Lerp(from, to, i / 10f));
			Frames(1);
		}
		Input.SetMouseButton(false);
		Frames(1);
	}

	/// <summary>The n-th object of that name on screen, counted from 1 in creation order; clones count by their prefab's name.</summary>
	public static Vector3 Find(string name, int n = 1) {
		// "(Clone)" is stripped so instances match their prefab's name. Skip(n - 1) skips earlier
		// matches, and LINQ treats a negative count as zero, so n of 0 also returns the first
		// match.
		GameObject go = Engine.Objects.Where(o => o.name.Replace("(Clone)", "") == name && o.activeInHierarchy && OnScreen(o.transform.position)).Skip(n - 1).FirstOrDefault();
		if (!go) throw new InvalidOperationException("nothing named " + name + (n > 1 ? " #" + n : "") + " is shown");
		return go.transform.position;
	}

	static bool OnScreen(Vector3 world) {
		Vector3 v = Camera.main.WorldToViewportPoint(world);
		// The bounds are inclusive, so a point exactly on a screen edge counts as shown.
		return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
	}

	/// <summary>A grid cell in the editor, or the newest board's cell in the game.</summary>
	public static Vector3 CellPosition(int x, int y) {
		GameObject grid = GameObject.Find("EditorGrid");
		// The cell's world point is the grid origin plus scale times index, the layout EditorScene
		// builds.
		if (grid) return grid.transform.position + Vector3.Scale(grid.transform.lossyScale, new Vector3(x, y, 0));
		// Inactive objects map to null and drop out at the Unity bool check; LastOrDefault keeps
		// the last match in Engine.Objects order.
		Placeholder cell = Engine.Objects.Select(o => o.activeInHierarchy ? o.GetComponent<Placeholder>() : null)
			.LastOrDefault(p => p && p.gah.x == x && p.gah.y == y);
		if (!cell) throw new InvalidOperationException("no board cell " + x + "," + y + " is shown");
		return cell.transform.position;
	}

	public static void Type(string name, string text) {
		GameObject go = GameObject.Find(name);
		if (!go || !go.GetComponent<InputField>()) throw new InvalidOperationException("no input field named " + name);
		// The field is found by name with GameObject.Find, and its text is replaced directly.
		go.GetComponent<InputField>().text = text;
	}

	/// <summary>The texts on screen from top to bottom, the board, and what plays.</summary>
	public static string Show() {
		var sb = new StringBuilder();
		sb.AppendLine("--- scene " + Engine.activeScene + " ---");
		var texts = new List<(Vector3 at, string name, string text)>();
		// Objects with zero x or y scale count as invisible and are skipped.
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy && o.transform.lossyScale.x != 0 && o.transform.lossyScale.y != 0)) {
			// The first non-null text among TextMesh, Text, InputField and TypogenicText is used.
			string text = go.GetComponent<TextMesh>()?.text ?? go.GetComponent<Text>()?.text ?? go.GetComponent<InputField>()?.text ?? go.GetComponent<TypogenicText>()?.Text;
			// Only renderers on the object itself are checked, whether disabled or below 0.05
			// alpha, not those on its children.
			bool hidden = go.GetComponentsInChildren<Renderer>().Any(r => r.gameObject == go && (!r.enabled || r.material.color.a < 0.05f));
			if (string.IsNullOrEmpty(text) || hidden || !OnScreen(go.transform.position)) continue;
			ToogleSprite toggle = go.GetComponent<ToogleSprite>();
			if (toggle) text += toggle.rndr.sprite == toggle.onSprite ? " [on]" : " [off]";
			texts.Add((go.transform.position, go.name, text.Replace("\n", " / ").Replace("\r", "")));
		}
		// Rows group by y rounded to 0.1, top first, then left to right; texts at y 15.02 and
		// 14.98 share the row 15.0.
		foreach (var t in texts.OrderByDescending(t => Math.Round(t.at.y, 1)).ThenBy(t => t.at.x)) sb.AppendLine("  " + t.name + ": " + t.text);
		if (Engine.activeScene == 1 && GameManager.currentBoard != null) sb.Append(BoardRows(GameManager.currentBoard));
		if (Engine.activeScene == 2 && LevelEditorManager.grid != null) sb.Append(EditorRows());
		// Clip names are listed once each, however many sources play them.
		var playing = Engine.Objects.SelectMany(o => o.activeInHierarchy ? o.GetComponentsInChildren<AudioSource>() : new AudioSource[0]).Where(a => a.isPlaying).Select(a => a.clip.name).Distinct();
		sb.AppendLine("plays: " + string.Join(", ", playing));
		return sb.ToString();
	}

	/// <summary>Stone colours as digits; # wall, x death field, @ black hole, O wormhole, M magnetic field, c colour changer.</summary>
	static string BoardRows(Board board) {
		MineConfig c = board.mine.config;
		var rows = new StringBuilder();
		// Rows print from the top, y = height - 1, down to 0, so the output reads like the screen.
		for (int y = c.height - 1; y >= 0; y--) {
			rows.Append("  ");
			for (int x = 0; x < c.width; x++) {
				Func<List<MineConfig.GridPos>, bool> at = list => list.Any(p => p.x == x && p.y == y);
				// Dead pushers are ignored, so a removed stone shows whatever lies beneath it.
				GridAware ga = board.pushers.FirstOrDefault(p => p.x == x && p.y == y && !p.dead);
				// A live stone prints '0' plus its type, so type 3 prints '3'.
				char cell = ga == null ? '.' : ga.isWall ? '#' : (char)('0' + ga.type);
				if (cell == '.') {
					// When several lists hold the same cell, the first in this order wins: death
					// field, black hole, wormhole, magnetic field, colour changer.
					cell = at(c.deathFieldPositions) ? 'x' : at(c.blackHolePositions) ? '@' : at(c.wormHolePositions) ? 'O' : at(c.magneticFieldPositions) ? 'M' : at(c.colorChangerPositions) ? 'c' : '.';
				}
				rows.Append(cell);
			}
			rows.AppendLine();
		}
		return rows.ToString();
	}

	/// <summary>Stone colours as digits; # wall, _ placeholder, @ black hole, O wormhole, M magnetic field, c colour changer.</summary>
	static string EditorRows() {
		var rows = new StringBuilder();
		for (int y = 7; y >= 0; y--) {
			rows.Append("  ");
			for (int x = 0; x < 19; x++) {
				// An empty grid slot prints '.'.
				Item i = LevelEditorManager.grid[x, y] ? LevelEditorManager.grid[x, y].GetComponent<Item>() : null;
				// isDot1 to isDot5 print 0 to 4. An Item with none of the listed flags, such as a
				// colour changer, prints 'c'.
				rows.Append(!i ? '.' : i.isWall ? '#' : i.isPlaceHolder ? '_' : i.isBlackHole ? '@' : i.isWormHole ? 'O' : i.isMagneticField ? 'M'
					: i.isDot1 ? '0' : i.isDot2 ? '1' : i.isDot3 ? '2' : i.isDot4 ? '3' : i.isDot5 ? '4' : 'c');
			}
			rows.AppendLine();
		}
		return rows.ToString();
	}
}
