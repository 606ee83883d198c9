/*
 * Builds the level editor scene. It makes a grid object carrying LevelEditorManager, 152 tappable
 * cells at integer local positions, input fields wired into the manager, a palette and the
 * editor's buttons. In the palette, each entry pairs an item prefab with the Selectable that
 * offers it, and Palette returns the prefab so the manager holds one reference per placeable kind.
 * Kit.Basics runs first, so the camera and event system exist before anything tappable is made.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 2, the level editor: the 19×8 cells (grid coordinates are the cells' local positions),
/// the parameter fields, the palette of items to place and the editor's buttons.
/// </summary>
static class EditorScene {
	public static void Build() {
		Kit.Basics(18);
		// Cells sit at local (x, y) under this object, so a cell's world position is (-8.5, -4)
		// plus 0.9 times its index. For example, cell (2, 3) lands at (-6.7, -1.3), the same
		// arithmetic Host.CellPosition repeats.
		GameObject grid = Kit.Make("EditorGrid", null, -8.5f, -4).Scaled(0.9f);
		LevelEditorManager editor = grid.AddComponent<LevelEditorManager>();
		// Each field starts with the text given here: fill rate 0.5, each of the five type weights
		// 0.2, border distance 0, clicks 100, and an empty level text.
		editor.fillRate = Field("FillRate", -8, -8, "0.5");
		editor.t0 = Field("Type0", -4, -8, "0.2");
		editor.t1 = Field("Type1", -2, -8, "0.2");
		editor.t2 = Field("Type2", 0, -8, "0.2");
		editor.t3 = Field("Type3", 2, -8, "0.2");
		editor.t4 = Field("Type4", 4, -8, "0.2");
		editor.dfb = Field("DistanceFromBorder", 6, -8, "0");
		editor.clicks = Field("Clicks", 8, -8, "100");
		editor.levelInput = Field("LevelText", 0, -10, "");
		// The editor's Mine gets its own object and is flagged as the editor mine right after it
		// is attached.
		GameObject mine = new GameObject("EditorMine");
		editor.mine = mine.AddComponent<Mine>();
		editor.mine.isLevelEditorMine = true;

		// 19 columns by 8 rows gives 152 cells, each with a 1×1 collider at one grid step apart.
		for (int x = 0; x < 19; x++) {
			for (int y = 0; y < 8; y++) {
				Kit.Make("Cell", grid.transform, x, y).Tappable<Cell>(1, 1);
			}
		}

		// The top palette row holds ten entries from x -9 to 9 in steps of 2. Both lambdas must
		// set the same kind flag, one on the placed Item and one on its palette Selectable, or the
		// entry and the item it places disagree.
		editor.wallPrefab = Palette(-9, 10, "Wall", i => i.isWall = true, s => s.isWall = true);
		editor.placeholderPrefab = Palette(-7, 10, "Placeholder", i => i.isPlaceHolder = true, s => s.isPlaceHolder = true);
		editor.colorChanger1Prefab = Palette(-5, 10, "ColorChanger1", i => i.isColorChanger1 = true, s => s.isColorChanger1 = true);
		editor.colorChanger2Prefab = Palette(-3, 10, "ColorChanger2", i => i.isColorChanger2 = true, s => s.isColorChanger2 = true);
		editor.colorChanger3Prefab = Palette(-1, 10, "ColorChanger3", i => i.isColorChanger3 = true, s => s.isColorChanger3 = true);
		editor.colorChanger4Prefab = Palette(1, 10, "ColorChanger4", i => i.isColorChanger4 = true, s => s.isColorChanger4 = true);
		editor.colorChanger5Prefab = Palette(3, 10, "ColorChanger5", i => i.isColorChanger5 = true, s => s.isColorChanger5 = true);
		editor.blackHolePrefab = Palette(5, 10, "BlackHole", i => i.isBlackHole = true, s => s.isBlackHole = true);
		editor.wormHolePrefab = Palette(7, 10, "Wormhole", i => i.isWormHole = true, s => s.isWormHole = true);
		editor.magneticFieldPrefab = Palette(9, 10, "MagneticField", i => i.isMagneticField = true, s => s.isMagneticField = true);
		// Stones form a second, five-entry row at y 8, from x -5 to 3.
		editor.dot1Prefab = Palette(-5, 8, "Stone1", i => i.isDot1 = true, s => s.isDot1 = true);
		editor.dot2Prefab = Palette(-3, 8, "Stone2", i => i.isDot2 = true, s => s.isDot2 = true);
		editor.dot3Prefab = Palette(-1, 8, "Stone3", i => i.isDot3 = true, s => s.isDot3 = true);
		editor.dot4Prefab = Palette(1, 8, "Stone4", i => i.isDot4 = true, s => s.isDot4 = true);
		editor.dot5Prefab = Palette(3, 8, "Stone5", i => i.isDot5 = true, s => s.isDot5 = true);

		// C# evaluates the Button call before the right-hand side, so the Delete object already
		// exists when GameObject.Find looks it up and Selection can hang the highlight under it.
		Button<DeleteButton>("Delete", -8, 14).selectedRndr = Selection(GameObject.Find("Delete"));
		Button<DeleteLevelButton>("DeleteLevel", -4, 14);
		Button<DeleteSolutionButton>("DeleteSolution", 0, 14);
		// Fill gets the same placeholder prefab the editor places, so filled cells match
		// hand-placed ones.
		Button<FillWithPlaceholders>("Fill", 4, 14).placeholderPrefab = editor.placeholderPrefab;
		ConnectedToggle connected = Button<ConnectedToggle>("Connected", 8, 14);
		connected.toggleSprite = connected.gameObject.AddComponent<ToogleSprite>();
		connected.toggleSprite.rndr = connected.gameObject.Sprite();
		connected.toggleSprite.onSprite = new Sprite { name = "on" };
		// All four shift buttons share ShiftRightButton and differ only by the single direction
		// flag each sets.
		Button<ShiftRightButton>("ShiftRight", -8, -13).right = true;
		Button<ShiftRightButton>("ShiftLeft", -4, -13).left = true;
		Button<ShiftRightButton>("ShiftUp", 0, -13).up = true;
		Button<ShiftRightButton>("ShiftDown", 4, -13).down = true;
		// Both save buttons use SaveButton; only SaveTyped sets fromTextfield.
		Button<SaveButton>("Save", -8, -15);
		Button<SaveButton>("SaveTyped", -4, -15).fromTextfield = true;
		Button<CalculateDifficultyButton>("CalculateDifficulty", 0, -15);
		// Play, Solve and Build share PlayButton, each with one mode flag set.
		Button<PlayButton>("Play", -6, -17).play = true;
		Button<PlayButton>("Solve", 0, -17).solve = true;
		Button<PlayButton>("Build", 6, -17).build = true;
	}

	static InputField Field(string name, float x, float y, string text) {
		InputField field = Kit.Make(name, null, x, y).AddComponent<InputField>();
		field.text = text;
		return field;
	}

	/// <summary>
	/// Editor buttons get a 3.5×1.5 collider and a TextMesh showing their own object name.
	/// </summary>
	static T Button<T>(string name, float x, float y) where T : Component {
		GameObject go = Kit.Make(name, null, x, y);
		go.Text(name);
		return go.Tappable<T>(3.5f, 1.5f);
	}

	static Renderer Selection(GameObject owner) {
		// The highlight is a child at z 0.1 that starts disabled; the caller stores the returned
		// renderer to switch it.
		SpriteRenderer selected = Kit.Make(owner.name + "Selected", owner.transform, 0, 0, 0.1f).Sprite();
		selected.enabled = false;
		return selected;
	}

	/// <summary>An item the editor places, and its palette entry.</summary>
	static GameObject Palette(float x, float y, string name, Action<Item> kind, Action<Selectable> entry) {
		GameObject item = Kit.Make(name);
		item.Sprite();
		// kind runs on the fresh Item before Prefab, so the flag is part of the prefab.
		kind(item.AddComponent<Item>());
		item.Prefab();

		// The palette tile is a separate object with a 1.8×1.8 collider; its Selectable holds the
		// item prefab, while the prefab itself is what Palette returns.
		GameObject go = Kit.Make("Palette" + name, null, x, y);
		go.Sprite();
		Selectable selectable = go.Tappable<Selectable>(1.8f, 1.8f);
		selectable.prefab = item;
		selectable.selectedRndr = Selection(go);
		entry(selectable);
		return item;
	}
}
