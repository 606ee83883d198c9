/*
 * Drives the game scene and the level editor with scripted input strings passed to Play.Run. It
 * then checks the text Play.Run returns, the objects in Engine.Objects, the saved game and static
 * game fields. Most tests reach a pack1 level through Play.ToPack1Level, optionally with a
 * savegame from Pack1Open. Editor tests go through Editor, which starts the host and opens the
 * editor before running their own commands. The last test leaves the scenes out: it builds a board
 * with Levels.Build, steps BoardManager.GenerateBoard by hand and replays each generated solution
 * with Levels.Play.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game-scene and level-editor jobs, through the host's scenes, and the rules they rest on.</summary>
public class GameTests {
	/// <summary>
	/// Adds a pack1 state with six levels whose first `unlocked` entries are unlocked. For example,
	/// Pack1Open(2) unlocks levels 0 and 1 and leaves 2 to 5 locked. The default of 6 unlocks all
	/// of them, which tests opening later levels rely on.
	/// </summary>
	static CloudKitStorage.Savegame Pack1Open(int unlocked = 6) {
		var savegame = Play.Returning();
		savegame.packStates.Add(new Pack.PackState {
			id = "pack1", unlocked = true,
			levelStates = Enumerable.Range(0, 6).Select(i => new MineState(i < unlocked)).ToList()
		});
		return savegame;
	}

	/// <summary>
	/// Counts only active instantiated copies, which carry Unity's "(Clone)" suffix. Colour
	/// changers are counted by their plain name instead.
	/// </summary>
	static int Count(string name) => Engine.Objects.Count(o => o.name == name + "(Clone)" && o.activeInHierarchy);

	/// <summary>
	/// Runs once for each pack1 level from 1 to 5 and compares every feature count with the loaded
	/// level's own config, so a feature the level lacks is expected to appear zero times.
	/// </summary>
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	public void ALevelStartBuildsEveryFeatureItListsWithTheCounterAndMusic(int level) {
		CloudKitStorage.Savegame savegame = Pack1Open();
		savegame.settings.music = true;
		string shown = Play.ToPack1Level(level, savegame);
		MineConfig config = Score.currentMine.config;

		Assert.Equal(config.stones.Count, Count("Stone"));
		Assert.Equal(config.wallPositions.Count, Count("Wall"));
		Assert.Equal(config.deathFieldPositions.Count, Count("DeathField"));
		Assert.Equal(config.blackHolePositions.Count, Count("BlackHole"));
		Assert.Equal(config.wormHolePositions.Count, Count("Wormhole"));
		Assert.Equal(config.magneticFieldPositions.Count, Count("MagneticField"));
		Assert.Equal(config.colorChangerPositions.Count, Engine.Objects.Count(o => o.name == "ColorChanger" && o.activeInHierarchy));
		// The counter starts at zero moves out of the first entry of config.scores.
		Assert.Contains("Moves: 0/" + config.scores[0], shown);
		Assert.Contains("plays: song1", shown);
		var cores = Engine.Objects.Where(o => o.name == "BlackHoleCore").ToList();
		Assert.Equal(config.blackHolePositions.Count, cores.Count);
		// Each core must be parented to a BlackHole clone and carry a mesh of 65 * 19 = 1235
		// vertices.
		Assert.All(cores, core => Assert.Equal(("BlackHole(Clone)", 65 * 19), (core.transform.parent.name, core.GetComponent<MeshFilter>().mesh.vertices.Length)));
	}

	[Fact]
	public void ATappedStonePushesItsRowAndColumnAndAnIsolatedOneDoesNothing() {
		Play.ToPack1Level(1);
		// One tap uses one of the three moves, and the four-line block is the board as the run
		// prints it afterwards.
		string shown = Play.Run("cell 1 1", "wait 2");
		Assert.Contains("Moves: 1/3", shown);
		Assert.Contains("  0#..\n  0111\n  ....\n  ...#", shown);
		// The stone now at grid cell 0,3 must have finished sliding. Its own z is reused, so only
		// x and y are compared, within 0.01.
		GridAwareHolder pushed = Engine.Objects.Select(o => o.GetComponent<GridAwareHolder>()).First(h => h && h.isPlayable && !h.ga.dead && h.ga.x == 0 && h.ga.y == 3);
		Assert.True(Vector3.Distance(new Vector3(0, 3, pushed.transform.localPosition.z), pushed.transform.localPosition) < 0.01f);

		// With all six levels open, two taps that the log reports as not reactable must leave
		// level 3's output identical to what it was before.
		Play.ToPack1Level(3, Pack1Open());
		string before = Play.Run();
		Assert.Equal(before, Play.Run("cell 3 0", "wait 2", "cell 2 2", "wait 1"));
		Assert.Contains("not reactable", Play.Log.ToString());
	}

	[Fact]
	public void WinningEarnsAStarAndAKeyOnceUnlocksTheNextLevelAndSaves() {
		Play.ToPack1Level();
		// Three taps with waits between them solve the level; the final wait of 4 lets the win
		// screen appear.
		string won = Play.Run("cell 1 1", "wait 2", "cell 0 2", "wait 2", "cell 2 2", "wait 4");
		Assert.Contains("Star: Star!", won);
		Assert.Equal("full", Play.Find<Rating>("Star").rndr.sprite.name);
		Assert.Contains("Next: Next", won);
		Pack.PackState saved = Play.Saved.packStates.First(p => p.id == "pack1");
		// One star on level 0, one earned coin for the pack and level 1 unlocked are all read from
		// the written savegame.
		Assert.Equal((1, 1, true), (saved.levelStates[0].stars, saved.earnedCoins, saved.levelStates[1].isUnlocked));

		// Winning the same level a second time after Restart leaves earnedCoins at 1, so the coin
		// is granted for the first win only.
		Assert.Contains("Moves: 0/3", Play.Run("tap Restart", "wait 5"));
		Play.Run("cell 1 1", "wait 2", "cell 0 2", "wait 2", "cell 2 2", "wait 4");
		Assert.True(GameManager.won);
		Assert.Equal(1, Play.Saved.packStates.First(p => p.id == "pack1").earnedCoins);
	}

	[Fact]
	public void LosingShowsTheScoreScreenWithUndoAndHintsDoNothing() {
		Play.ToPack1Level();
		// Tapping 3 2 first makes the later three-tap sequence end in a loss. The Hint tap after
		// the loss must not spend a hint, so the count is still 5.
		string lost = Play.Run("cell 3 2", "wait 2", "cell 1 1", "wait 2", "cell 0 2", "wait 4", "tap Hint", "wait 1");
		Assert.True(GameManager.lost);
		Assert.Contains("LostUndo: Undo", lost);
		Assert.DoesNotContain("Next: Next", lost);
		Assert.Equal(5, CloudKitStorage.savegame.score.hints);

		// Undo from the loss screen restores an earlier board and clears both the lost flag and
		// the LostUndo button.
		string undone = Play.Run("tap LostUndo", "wait 2");
		Assert.Contains("  0#..\n  11..\n  ....\n  ...#", undone);
		Assert.DoesNotContain("LostUndo:", undone);
		Assert.False(GameManager.lost);
	}

	[Fact]
	public void UndoStepsBackResetRestartsAndTapsDuringAnUndoAreRefused() {
		Play.ToPack1Level();
		string start = Play.Run();
		Play.Run("cell 1 1", "wait 2", "cell 3 2", "wait 2");
		// The tap 0.3 s after Undo arrives while the undo is still running and is refused, as the
		// log line shows. The board then matches the one after the single tap at 1 1 in the
		// tapping test.
		string undone = Play.Run("tap Undo", "wait 0.3", "cell 3 2", "wait 2");
		Assert.Contains("  0#..\n  0111\n  ....\n  ...#", undone);
		Assert.Contains("Moves: 0/3", undone);
		Assert.Contains("not reactable because undoInProgress", Play.Log.ToString());

		// Reset after a further move brings the output back to exactly the level's starting
		// output.
		Assert.Equal(start, Play.Run("cell 3 2", "wait 2", "tap Reset", "wait 2"));
	}

	[Fact]
	public void AHintIsSpentAndBlinksTheFirstHalfOfTheSolutionUnlessNoneAreLeft() {
		Play.ToPack1Level();
		Play.Run("tap Hint", "wait 2.2");
		// Using a hint lowers the saved count from 5 to 4.
		Assert.Equal(4, Play.Saved.score.hints);
		// The logged cells are the first half of the solution. The placeholders whose blink
		// renderer has alpha above 0.1 must be exactly these cells, sorted as strings.
		Assert.Contains("[0,3], [0,0], [1,1]", Play.Log.ToString());
		var blinking = Engine.Objects.Select(o => o.GetComponent<Placeholder>()).Where(p => p && p.blinkRndr.material.color.a > 0.1f)
			.Select(p => p.gah.x + "," + p.gah.y).OrderBy(c => c);
		Assert.Equal(new[] { "0,0", "0,3", "1,1" }, blinking);

		CloudKitStorage.Savegame broke = Play.Returning();
		broke.score.hints = 0;
		Play.ToPack1Level(1, broke);
		// With zero hints left, the Hint tap shows the video offer instead of spending one.
		Assert.Contains("HintOffer: Watch a video for more hints", Play.Run("tap Hint", "wait 1"));
	}

	[Fact]
	public void NextHomeRestartAndTheInGameMenuWithItsSettings() {
		// Only the first two levels are unlocked, which is enough for Next to reach level index 1
		// later on.
		Play.ToPack1Level(1, Pack1Open(2));
		string menu = Play.Run("tap Menu", "wait 1");
		Assert.Contains("Restart: Restart", menu);
		string settings = Play.Run("tap Settings", "wait 2");
		Assert.Contains("Music: Music [off]", settings);
		Assert.True(Play.Run("tap Music").Contains("Music: Music [on]") && Play.Saved.settings.music);

		// Back closes the settings, and a tap given by two coordinates instead of a name closes
		// the menu, so Restart is no longer listed.
		Assert.DoesNotContain("Restart:", Play.Run("tap Back", "wait 2", "tap -6 -12", "wait 2"));
		Play.Run("tap Menu", "wait 1", "tap Restart", "wait 1");
		// Restart stays in game scene 1 on level index 0.
		Assert.Equal((1, 0), (Engine.activeScene, Score.currentMine.levelIndex));
		// The first wait of 4 lets the restarted level load before it is solved and Next is
		// tapped.
		Play.Run("wait 4", "cell 1 1", "wait 2", "cell 0 2", "wait 2", "cell 2 2", "wait 4", "tap Next", "wait 5");
		Assert.Equal(1, Score.currentMine.levelIndex);
		// Home leads to menu scene 0, where the pack1 title is shown.
		Assert.Contains("Pack1Title", Play.Run("tap Menu", "wait 1", "tap Home", "wait 6"));
		Assert.Equal(0, Engine.activeScene);
	}

	[Fact]
	public void ALevelWithoutStonesIsGeneratedAndSolvedBeforeItShows() {
		// According to the test name, level 6 comes without stones. After loading, its config must
		// hold a first solution, one score for each wanted solution, and placed stones.
		string shown = Play.ToPack1Level(6, Pack1Open());
		MineConfig config = Score.currentMine.config;
		Assert.NotEmpty(config.solution1);
		Assert.Equal(config.scores.Count, config.minNumSolutions);
		Assert.Contains("Moves: 0/" + config.scores[0], shown);
		Assert.True(Count("Stone") > 0);
	}

	/// <summary>
	/// Starts a fresh host, waits five seconds for the menu, opens the editor and then runs the
	/// given commands.
	/// </summary>
	static void Editor(params string[] commands) {
		Play.Start(Play.Returning());
		Play.Run("wait 5", "tap Editor", "wait 0.5");
		Play.Run(commands);
	}

	/// <summary>
	/// The editor's input field holds the level line; Save and SaveTyped fill it, and the tests
	/// parse it with Mines.ExtractConfig.
	/// </summary>
	static string LevelText => GameObject.Find("LevelText").GetComponent<UnityEngine.UI.InputField>().text;

	[Fact]
	public void TheDifficultyOfTheTypedLevelIsCalculatedIntoTheLog() {
		// A 3 by 1 line with three type-0 stones in a row is logged as having one solution of one
		// move.
		Editor("type LevelText " + Levels.Line(3, 1, "0,0,0/1,0,0/2,0,0"), "tap CalculateDifficulty", "wait 2");
		Assert.Contains("DifficultyLog:  /  / 1 solutions: /   1: 1 /", Play.Run());

		// Cleared by the last of the 20 moves searched, in two ways; tutorial number 0 takes the first container.
		Play.Run("tap Menu", "wait 1", "tap Home", "wait 6", "tap Editor", "wait 0.5");
		// The Replace changes the line's second field from -1 to 0. It matches only at the start,
		// because the later -1 follows a 0 rather than a -1. Chain(20) on a 40 by 2 board is
		// logged as two solutions of 20 moves.
		Play.Run("type LevelText " + Levels.Line(40, 2, Levels.Chain(20)).Replace("-1;-1;", "-1;0;"), "tap CalculateDifficulty", "wait 2");
		Assert.Contains("DifficultyLog:  /  / 2 solutions: /   20: 2 /", Play.Run());

		// After the typed line has been calculated, pack1's first level still opens with its 0/3
		// counter.
		string level = Play.Run("tap Menu", "wait 1", "tap Home", "wait 6", "tap Levels", "wait 1", "key DownArrow", "wait 1", "tap Level 1", "wait 5");
		Assert.Contains("Moves: 0/3", level);
	}

	[Fact]
	public void TheEditorPlacesDeletesShiftsFillsAndSavesTheLevelText() {
		// Places two type-0 stones, a wall and a wormhole, then saves. The saved line is trimmed
		// to 3 by 2.
		Editor("tap PaletteStone1", "cell 0 0", "cell 1 0", "tap PaletteWall", "cell 2 0", "tap PaletteWormhole", "cell 0 1", "tap Save");
		MineConfig config = Mines.ExtractConfig(LevelText);
		Assert.Equal((3, 2), (config.width, config.height));
		Assert.Equal("0,0,0/1,0,0", Levels.Describe(config.stones.Select(s => (s.x, s.y, s.type))));
		Assert.Equal("1,1/2,1", string.Join("/", config.deathFieldPositions.Select(p => p.x + "," + p.y)));

		// Delete removes the stone at 1,0. The two shifts then move everything one right and one
		// up, so the remaining stone goes from 0,0 to 1,1 and the wall from 2,0 to 3,1.
		Play.Run("tap Delete", "cell 1 0", "tap ShiftRight", "tap ShiftUp", "tap Connected", "tap Save");
		config = Mines.ExtractConfig(LevelText);
		Assert.Equal("1,1,0", Levels.Describe(config.stones.Select(s => (s.x, s.y, s.type))));
		Assert.Equal("3,1", string.Join("/", config.wallPositions.Select(p => p.x + "," + p.y)));
		Assert.True(config.useConnectedForTyping);
		// Shifting left and down returns the stone to 0,0.
		Play.Run("tap ShiftLeft", "tap ShiftDown", "tap Save");
		Assert.Equal("0,0,0", Levels.Describe(Mines.ExtractConfig(LevelText).stones.Select(s => (s.x, s.y, s.type))));

		string typed = Levels.Line(2, 1, "0,0,1/1,0,1");
		// After a host restart, the editor shows the typed line unchanged. Its top row prints the
		// two stones followed by 17 dots, 19 cells in all.
		Play.Run("type LevelText " + typed, "tap SaveTyped");
		Play.Restart();
		Play.Run("wait 5", "tap Editor", "wait 0.5");
		Assert.Equal(typed, LevelText);
		Assert.Contains("  11.................", Play.Run());

		// Fill covers the whole editor grid, so the saved size becomes 19 by 8.
		Play.Run("tap Fill", "tap Save");
		Assert.Equal((19, 8), (Mines.ExtractConfig(LevelText).width, Mines.ExtractConfig(LevelText).height));
		Play.Run("tap DeleteLevel");
		// DeleteLevel clears every one of the 19 by 8 editor cells.
		Assert.DoesNotContain(Enumerable.Range(0, 19).SelectMany(x => Enumerable.Range(0, 8).Select(y => LevelEditorManager.grid[x, y])), g => g);

		// An item on the edge keeps every column in place.
		Play.Run("tap PaletteStone1", "cell 0 7", "cell 1 3", "cell 2 0", "tap ShiftUp", "tap ShiftDown");
		Assert.True(LevelEditorManager.grid[0, 7] && LevelEditorManager.grid[1, 3] && LevelEditorManager.grid[2, 0]);
	}

	[Fact]
	public void SolveAndBuildOpenTheGameAndExportTheSolutionBackToTheEditor() {
		// Solve switches to game scene 1 and writes the export file. The export holds stones,
		// scores and '#'-separated solutions, split by ';'.
		Editor("tap PaletteStone1", "cell 0 0", "cell 1 0", "tap PaletteStone2", "cell 2 0", "cell 2 1", "tap Solve", "wait 6");
		Assert.Equal(1, Engine.activeScene);
		string export = Serializer.Load<string>(Path.Combine(Play.DataDir, "leveleditor-solution"));
		string[] parts = export.Split(';');
		// Stones are listed ordered by x, then by y.
		Assert.Equal("0,0,0/1,0,0/2,0,1/2,1,1", parts[0]);
		Assert.Equal(Score.currentMine.config.scores, parts[1].Split(',').Select(int.Parse));
		// The solutions part must split into exactly three pieces on '#'.
		Assert.Equal(3, parts[2].Split('#').Length);
		Assert.Contains("Star: Star!", Play.Run("key Alpha1", "wait 4"));
		Assert.Contains("Moves: 0/", Play.Run("tap Next", "wait 5"));
		Assert.DoesNotContain("Exception", Play.Log.ToString());

		Play.Run("tap Menu", "wait 1", "tap Home", "wait 6", "tap Editor", "wait 0.5");
		// Returning to the editor shows the solved level with all four stones and its first
		// solution.
		MineConfig solved = Mines.ExtractConfig(LevelText);
		Assert.Equal(4, solved.stones.Count);
		Assert.NotEmpty(solved.solution1);

		Play.Run("tap DeleteLevel", "tap PalettePlaceholder");
		// Places placeholders on a 4 by 3 block, where i / 3 gives x from 0 to 3 and i % 3 gives y
		// from 0 to 2. For example, i = 7 is cell 2 1.
		Play.Run(Enumerable.Range(0, 12).Select(i => "cell " + i / 3 + " " + i % 3).ToArray());
		// The five Type fields are set before Build, which must leave stones in the game and in
		// the editor's line afterwards.
		Play.Run("type Type0 0.5", "type Type1 0.5", "type Type2 0", "type Type3 0", "type Type4 0", "tap Build", "wait 8");
		Assert.True(Count("Stone") > 0);
		Play.Run("tap Menu", "wait 1", "tap Home", "wait 6", "tap Editor", "wait 0.5");
		Assert.NotEmpty(Mines.ExtractConfig(LevelText).stones);

		// DeleteSolution empties solution1 and leaves an empty string in the export file.
		Play.Run("tap DeleteSolution");
		Assert.Empty(Mines.ExtractConfig(LevelText).solution1);
		Assert.Equal("", Serializer.Load<string>(Path.Combine(Play.DataDir, "leveleditor-solution")));
		// Play enters the game again and writes a new export, kept here as played.
		Play.Run("tap Play", "wait 5");
		Assert.Equal(1, Engine.activeScene);
		string played = Serializer.Load<string>(Path.Combine(Play.DataDir, "leveleditor-solution"));

		// Opening a pack1 level from the menu must leave the export exactly as Play wrote it.
		Play.Run("tap Menu", "wait 1", "tap Home", "wait 6", "tap Levels", "wait 1", "key DownArrow", "wait 1", "tap Level 1", "wait 5");
		Assert.Equal("pack1", Score.currentMine.pack.filename);
		Assert.Equal(played, Serializer.Load<string>(Path.Combine(Play.DataDir, "leveleditor-solution")));
	}

	[Fact]
	public void AGeneratedLayoutIsAcceptedOnlyWhenEveryFeatureIsUsedWithExactlyTheWantedSolutionLengths() {
		// A 4 by 4 line without stones, with a colour changer at 2,2 and wormholes at 0,3 and 3,0,
		// in the field order Levels.Line uses.
		string line = "-1;-1;4;4;300;false;0.7;;;2,2,1;;0,3/3,0;;true;0;0.5;0.5;0;0;0;2;-1;false;;;";
		// Seeding makes the generated layout the same on every run.
		Random.InitState(3);
		TurnMaker tm = Levels.Build(line);
		// The BoardManager is created outside any scene, so its exporter, autoplayer and log
		// object are set directly.
		BoardManager bm = tm.gameObject.AddComponent<BoardManager>();
		bm.levelExporter = tm.gameObject.AddComponent<LevelExporter>();
		bm.autoPlay = tm.gameObject.AddComponent<AutoPlay>();
		bm.log = new GameObject("log");
		Board generated = null;
		IEnumerator search = bm.GenerateBoard(tm.board.mine, tm, b => generated = b);
		// Steps the coroutine until the callback hands over a board. If MoveNext returned false
		// first, generated would stay null and the next line would fail.
		while (generated == null && search.MoveNext()) { }

		// The two solutions must have different lengths.
		Assert.Equal(2, generated.mine.config.scores.Distinct().Count());
		foreach (var solution in new[] { generated.mine.config.solution1, generated.mine.config.solution2 }) {
			generated.Reset();
			// Every click of each solution must move something after a reset. The board must end
			// empty, with every colour changer and wormhole used.
			foreach (MineConfig.GridPos click in solution) Assert.True(Levels.Play(tm, (int)click.x, (int)click.y) > 0);
			Assert.Equal("", Levels.Dots(generated));
			Assert.All(generated.colorChangers, cc => Assert.True(cc.colorChangeUsed));
			Assert.All(generated.wormholes, w => Assert.True(w.wormholeUsed));
		}

		// Fixed stones cleared only by the 30th click, after a run of 30 that strands a stone.
		tm = Levels.Build(Levels.Line(60, 2, Levels.Chain(30)).Replace(";0;-1;false;", ";1;-1;true;"));
		generated = null;
		search = bm.GenerateBoard(tm.board.mine, tm, b => generated = b);
		// The board must be accepted within three yields of the search.
		for (int yields = 0; generated == null && yields < 3 && search.MoveNext(); yields++) { }
		// The only accepted solution length is 30.
		Assert.Equal(new List<int> { 30 }, generated.mine.config.scores);
		generated.Reset();
		foreach (MineConfig.GridPos click in generated.mine.config.solution1) Assert.True(Levels.Play(tm, (int)click.x, (int)click.y) > 0);
		Assert.Equal("", Levels.Dots(generated));
	}
}
