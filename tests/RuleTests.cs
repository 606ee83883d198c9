/*
 * Checks the game's rules by calling its classes directly: each push rule runs on both the live
 * board and the solver's grids, then undo and reset history, random picks, level-line parsing,
 * savegame files, hints, scoring and pack completion. Rows of stones are written as x,y,colour
 * joined by '/', and the same format serves every board comparison. Several tests read or change
 * statics such as GameManager.stars and Eventz.Achievements, which is why the assembly attribute
 * above runs tests one at a time.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests {
	/// <summary>
	/// xUnit builds a new instance for each test, so Engine.Reset runs before every test, including
	/// those that add GameObjects through MineIn and PackOf.
	/// </summary>
	public RuleTests() {
		Engine.Reset();
	}

	// One row per push rule. A stone at 1,0 is played; both the board simulation (AllReactTo) and
	// the solver's grids (PlayStoneWithoutBump) must end with the same live stones.
	[Theory]
	[InlineData("edges remove", 3, 1, "0,0,0/1,0,0/2,0,1", "", "", "", "", "", "", "", 3)]
	[InlineData("a wall blocks", 4, 1, "0,0,0/1,0,0/2,0,1", "3,0", "", "", "", "", "", "2,0,1", 2)]
	[InlineData("an occupied magnetic field blocks", 4, 1, "0,0,0/1,0,0/2,0,1/3,0,2", "", "", "", "", "", "3,0", "2,0,1/3,0,2", 2)]
	[InlineData("an empty magnetic field does not", 4, 1, "0,0,0/1,0,0/2,0,1", "", "", "", "", "", "3,0", "3,0,1", 2)]
	[InlineData("a death field removes", 4, 1, "0,0,0/1,0,0/2,0,1", "", "3,0", "", "", "", "", "", 3)]
	[InlineData("a black hole's neighbour is removed", 5, 1, "0,0,0/1,0,0/2,0,1", "", "", "", "4,0", "", "", "", 3)]
	[InlineData("a magnetic field shields from a black hole", 5, 1, "0,0,0/1,0,0/2,0,1", "", "", "", "4,0", "", "3,0", "3,0,1", 2)]
	[InlineData("a wormhole teleports", 4, 2, "0,0,1/1,0,1/2,0,0", "", "", "", "", "3,0/3,1", "", "3,1,0", 2)]
	[InlineData("a colour changer recolours", 4, 1, "0,0,0/1,0,0/2,0,1", "", "", "3,0,2", "", "", "", "3,0,2", 2)]
	[InlineData("no same-colour neighbour, no move", 3, 1, "1,0,0/2,0,1", "", "", "", "", "", "", "1,0,0/2,0,1", 0)]
	public void PushRules(string rule, int width, int height, string stones, string walls, string deathFields, string colorChangers,
		string blackHoles, string wormholes, string magneticFields, string expected, int removed) {
		// The same line is built twice so the live path and the solver path each start from their
		// own identical board.
		string line = Levels.Line(width, height, stones, walls, deathFields, colorChangers, blackHoles, wormholes, magneticFields);

		TurnMaker live = Levels.Build(line);
		// Only whether AllReactTo returned something above zero is checked; the exact removed
		// count is checked on the solver path below.
		int reacted = live.AllReactTo(Levels.At(live.board, 1, 0));
		// In the "a wall blocks" row, for example, the tap at 1,0 must leave only the colour-1
		// stone at 2,0, held back by the wall at 3,0, and the solver must report 2 removed.
		Assert.True(expected == Levels.LiveStones(live.board), rule + ": " + Levels.LiveStones(live.board));
		Assert.Equal(removed > 0, reacted > 0);

		TurnMaker solver = Levels.Build(line);
		Assert.Equal(removed, Levels.Play(solver, 1, 0));
		// Dots writes the solver grid in the same x,y,colour form as LiveStones, so one expected
		// string serves both paths.
		Assert.True(expected == Levels.Dots(solver.board), rule + ": " + Levels.Dots(solver.board));
	}

	[Fact]
	public void BlockersAreBumpedAndFeaturesMarkedUsed() {
		TurnMaker walled = Levels.Build(Levels.Line(4, 1, "0,0,0/1,0,0/2,0,1", walls: "3,0"));
		walled.AllReactTo(Levels.At(walled.board, 1, 0));
		// Both the wall and the stone at 2,0 that it stopped must carry the bump flag.
		Assert.True(walled.board.pushers.First(ga => ga.isWall).bump);
		Assert.True(Levels.At(walled.board, 2, 0).bump);

		TurnMaker wormholes = Levels.Build(Levels.Line(4, 2, "0,0,1/1,0,1/2,0,0", wormholes: "3,0/3,1"));
		// These two features are checked through the solver path, Levels.Play, not through
		// AllReactTo.
		Levels.Play(wormholes, 1, 0);
		Assert.True(wormholes.board.wormholes[0].wormholeUsed);

		TurnMaker changer = Levels.Build(Levels.Line(4, 1, "0,0,0/1,0,0/2,0,1", colorChangers: "3,0,2"));
		Levels.Play(changer, 1, 0);
		Assert.True(changer.board.colorChangers[0].colorChangeUsed);
	}

	[Fact]
	public void UndoStepsBackOneMoveAndResetGoesToTheStart() {
		TurnMaker tm = Levels.Build(Levels.Line(6, 1, "1,0,0/2,0,0/4,0,1/5,0,1"));
		tm.AllReactTo(Levels.At(tm.board, 1, 0));
		tm.AllReactTo(Levels.At(tm.board, 4, 0));
		Assert.Equal("2,0,0", Levels.LiveStones(tm.board));

		// UndoLastMove(false) is called on each pusher and steps back only the second tap, leaving
		// the position after the first tap.
		tm.board.pushers.ForEach(ga => ga.UndoLastMove(false));
		Assert.Equal("3,0,0/4,0,1/5,0,1", Levels.LiveStones(tm.board));

		// UndoLastMove(true) goes past both taps, back to the layout as built.
		tm.board.pushers.ForEach(ga => ga.UndoLastMove(true));
		Assert.Equal("1,0,0/2,0,0/4,0,1/5,0,1", Levels.LiveStones(tm.board));

		// A stone recoloured by the first move keeps its new colour when the second is undone.
		TurnMaker changer = Levels.Build(Levels.Line(6, 1, "0,0,0/1,0,0/2,0,1/4,0,2", colorChangers: "3,0,2"));
		changer.AllReactTo(Levels.At(changer.board, 1, 0));
		changer.AllReactTo(Levels.At(changer.board, 4, 0));
		changer.board.pushers.ForEach(ga => ga.UndoLastMove(false));
		Assert.Equal("3,0,2/4,0,2", Levels.LiveStones(changer.board));

		// Every tap is kept, a lone stone's too, past the first hundred.
		changer.AllReactTo(Levels.At(changer.board, 4, 0));
		// With the tap at 4,0 this makes 121 more taps, after the two moves made before the undo.
		for (int i = 0; i < 120; i++) changer.AllReactTo(Levels.At(changer.board, 2, 0));
		changer.board.pushers.ForEach(ga => ga.UndoLastMove(true));
		Assert.Equal("0,0,0/1,0,0/2,0,1/4,0,2", Levels.LiveStones(changer.board));
	}

	[Fact]
	public void RandomPicksFindAConnectedGroupAndAnyCellAboveTheThreshold() {
		List<GridAware> row = Enumerable.Range(0, 4).Select(x => new GridAware(x, 0, null)).ToList();
		// Asking for 3 from a row of 4 returns x = 0, 1 and 2 and leaves one cell in the list, so
		// the picked cells are taken out of the list passed in.
		List<GridAware> connected = Util.PickRandomConnected(row, 3);
		Assert.Equal(("0/1/2", 1), (string.Join("/", connected.Select(ga => ga.x)), row.Count));

		// The only entry greater than -1 is onlyTopLeft[0,1], which holds 0, so each of the 20
		// picks must return {0,1}.
		int[,] onlyTopLeft = { { -1, 0 }, { -1, -1 } };
		// Random here is UnityEngine.Random; the seed makes the 20 picks repeat from run to run.
		Random.InitState(1);
		Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal(new[] { 0, 1 }, Util.PickRandomDotGreaterThan(onlyTopLeft, -1)));
	}

	[Fact]
	public void ExtractConfigReadsListsScoresAndAlternativeSolutions() {
		// Fields are split by ';', positions by '/', and the three solutions by '#'.
		string line = "-1;2;5;4;7;true;0.5;1,2/3,4;0,3;0,0,2;4,3;1,1/2,2;3,3;false;1;0.2;0.2;0.2;0.2;0.2;3;4;false;1,0,1/2,0,1;5,3;0,0/1,0#2,0/3,0#4,0";
		MineConfig c = Mines.ExtractConfig(line, 7);

		// levelNumber comes from the second argument, 7, not from the first field of the line,
		// which is -1.
		Assert.Equal((7, 2, 5, 4, 7, true, false), (c.levelNumber, c.tutorialNumber, c.width, c.height, c.mountClicks, c.useConnectedForTyping, c.isUnlocked));
		Assert.Equal("1,2/3,4", string.Join("/", c.wallPositions.Select(p => p.x + "," + p.y)));
		Assert.Equal(2, c.colorChangerPositions[0].type);
		Assert.Equal(2, c.wormHolePositions.Count);
		Assert.Equal("1,0,1/2,0,1", Levels.Describe(c.stones.Select(s => (s.x, s.y, s.type))));
		// The scores field 5,3 comes back as 3 then 5, in ascending order.
		Assert.Equal(new List<int> { 3, 5 }, c.scores);
		Assert.Equal((2, 2, 1), (c.solution1.Count, c.solution2.Count, c.solution3.Count));

		// A line from Levels.Line with default parts gives the single score -1.
		Assert.Equal(new List<int> { -1 }, Mines.ExtractConfig(Levels.Line(2, 1, "0,0,0/1,0,0")).scores);
		// Solutions that are to be searched for need not all be given.
		MineConfig searched = Mines.ExtractConfig(Levels.Line(2, 1, "0,0,0/1,0,0").Replace(";0;-1;false;", ";3;-1;true;") + "0,0");
		Assert.Equal((1, 0), (searched.solution1.Count, searched.solution3.Count));

		CultureInfo culture = CultureInfo.CurrentCulture;
		// fr-FR writes decimals with a comma, so 0.5 and 0.2 still parsing correctly shows the
		// numbers are read without the current culture; the finally block puts the culture back
		// for later tests.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try {
			MineConfig french = Mines.ExtractConfig(line, 7);
			Assert.Equal((0.5f, 0.2f), (french.chanceOfPusher, french.chanceType4));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void SavegameRoundTripsAndAGarbledFileGivesTheDefault() {
		string file = Path.GetTempFileName();
		var saved = new CloudKitStorage.Savegame();
		saved.settings.music = true;
		saved.score.hints = 2;
		saved.packStates.Add(new Pack.PackState { id = "pack1", earnedCoins = 3, levelStates = { new MineState(true, 1) } });
		Assert.True(Serializer.Save(saved, file));
		// The pack id does not show up in the file's text, so the saved form is not plain text.
		Assert.DoesNotContain("pack1", File.ReadAllText(file));

		var loaded = Serializer.Load<CloudKitStorage.Savegame>(file);
		Assert.True(loaded.settings.music);
		Assert.Equal(2, loaded.score.hints);
		Assert.Equal((3, 1), (loaded.packStates[0].earnedCoins, loaded.packStates[0].levelStates[0].stars));

		File.WriteAllText(file, "not a savegame");
		// A file that does not parse loads as null.
		Assert.Null(Serializer.Load<CloudKitStorage.Savegame>(file));
	}

	static Mine MineIn(Pack pack, MineConfig config) {
		Mine mine = new GameObject("mine").AddComponent<Mine>();
		mine.Init(pack, config, 0);
		return mine;
	}

	static Pack PackOf(int levels) {
		new GameObject("events").AddComponent<Eventz>();
		Pack pack = new GameObject("pack").AddComponent<Pack>();
		pack.levelNumber = 1;
		pack.levels = Enumerable.Range(0, levels).Select(_ => Mines.ExtractConfig(Levels.Line(2, 1, "0,0,0/1,0,0"))).ToList();
		// Only the first level's state starts unlocked.
		pack.state = new Pack.PackState { unlocked = true, levelStates = pack.levels.Select((l, i) => new MineState(i == 0)).ToList() };
		return pack;
	}

	[Fact]
	public void HintsAreTheFirstHalfOfTheShortestFittingSolution() {
		// Two solutions are given: five steps along the row, then two steps.
		MineConfig config = Mines.ExtractConfig("-1;-1;5;1;0;false;0;;;;;;;true;0;0;0;0;0;0;2;-1;false;0,0,0/1,0,0;3,2;0,0/1,0/2,0/3,0/4,0#0,0/1,0", 1);
		Mine mine = MineIn(PackOf(1), config);
		// Half of the two-step solution is one step, 0,0.
		Assert.Equal("0,0", string.Join("/", mine.GetHintSteps().Select(p => p.x + "," + p.y)));

		config.solution2.Clear();
		// With only the five-step solution left, the hint takes three of its steps, so half is
		// rounded up.
		Assert.Equal("0,0/1,0/2,0", string.Join("/", mine.GetHintSteps().Select(p => p.x + "," + p.y)));
	}

	[Fact]
	public void AStarWithinTheBestScoreEarnsAKeyOnlyTheFirstTime() {
		Pack pack = PackOf(1);
		MineConfig config = Mines.ExtractConfig("-1;-1;2;1;0;false;0;;;;;;;true;0;0;0;0;0;0;1;-1;false;0,0,0/1,0,0;3;0,0", 1);
		Mine mine = MineIn(pack, config);

		// The best score in this config is 3; both 3 and 2 fall within it.
		mine.Score(3);
		mine.Score(2);
		Assert.Equal((1, 1, 1), (mine.state.stars, GameManager.stars, pack.state.earnedCoins));

		mine.Score(4);
		// A score of 4 sets GameManager.stars to 0, while the mine keeps its one star and its
		// coin.
		Assert.Equal((1, 0, 1), (mine.state.stars, GameManager.stars, pack.state.earnedCoins));
		mine.Score(3);
		// Scoring within the best again gives GameManager.stars 1 once more, but earnedCoins stays
		// 1, so no second key is given.
		Assert.Equal((1, 1, 1), (mine.state.stars, GameManager.stars, pack.state.earnedCoins));

		// The editor mine is never given a pack or run through Init, and scoring it still sets its
		// own stars.
		Mine editorMine = new GameObject("editor mine").AddComponent<Mine>();
		editorMine.isLevelEditorMine = true;
		editorMine.config = config;
		editorMine.state = new MineState(true);
		editorMine.Score(3);
		Assert.Equal(1, editorMine.state.stars);
	}

	[Fact]
	public void UnlockingTheLastLevelCompletesThePackOnce() {
		Pack pack = PackOf(2);
		int completed = 0;
		Eventz.Achievements[pack.levelNumber].Observer += () => completed++;

		// Unlocking after level 0 opens level 1 without firing the pack's achievement.
		pack.UnlockNext(0);
		Assert.True(pack.IsMineUnlocked(1));
		Assert.Equal(0, completed);

		pack.UnlockNext(1);
		// The second UnlockNext on the last level leaves the count at 1, so the observer fires
		// only once.
		pack.UnlockNext(1);
		Assert.True(pack.state.isComplete);
		Assert.Equal(1, completed);
	}
}
