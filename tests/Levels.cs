using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Level lines in the 26-field format, and boards built from them as the game builds them.</summary>
static class Levels {
	public static string Line(int width, int height, string stones, string walls = "", string deathFields = "", string colorChangers = "",
		string blackHoles = "", string wormholes = "", string magneticFields = "") =>
		$"-1;-1;{width};{height};0;false;0;{walls};{deathFields};{colorChangers};{blackHoles};{wormholes};{magneticFields};true;0;0;0;0;0;0;0;-1;false;{stones};;";

	/// <summary>
	/// Stones for a 2M by 2 board cleared in exactly M moves, one pair at a time: each stone that
	/// starts alone gets a carrier pushed beside it by the move before, and playing it pushes the
	/// next carrier on, while playing the carrier ends the run. Playing the very first stone
	/// instead of the second strands one stone.
	/// </summary>
	public static string Chain(int moves) =>
		string.Join("/", new[] { "0,0,0", "1,0,0" }.Concat(Enumerable.Range(1, moves - 1)
			.SelectMany(k => new[] { $"{2 * k},{1 - k % 2},{2 - k % 2}", $"{2 * k + 1},{k % 2},{2 - k % 2}" })));

	/// <summary>The board DifficultyCalculator sets up before it searches, shared with its TurnMaker.</summary>
	public static TurnMaker Build(string line) {
		if (Eventz.OnUpdatedGrid == null) new GameObject("events").AddComponent<Eventz>();
		var go = new GameObject("board");
		var turnMaker = go.AddComponent<TurnMaker>();
		var mine = go.AddComponent<Mine>();
		mine.config = Mines.ExtractConfig(line);
		go.AddComponent<DifficultyCalculator>().CalculateDifficulty(mine, turnMaker).MoveNext();
		return turnMaker;
	}

	public static string Describe(IEnumerable<(float x, float y, int type)> stones) =>
		string.Join("/", stones.OrderBy(s => s.x).ThenBy(s => s.y).Select(s => $"{s.x},{s.y},{s.type}"));

	public static string LiveStones(Board board) =>
		Describe(board.pushers.Where(ga => !ga.dead && !ga.isWall).Select(ga => (ga.x, ga.y, ga.type)));

	public static string Dots(Board board) {
		var stones = new List<(float, float, int)>();
		for (int x = 0; x < board.mine.config.width; x++) {
			for (int y = 0; y < board.mine.config.height; y++) {
				if (board.dotsGrid[x, y] >= 0) stones.Add((x, y, board.dotsGrid[x, y]));
			}
		}
		return Describe(stones);
	}

	public static int Play(TurnMaker tm, int x, int y) {
		Board b = tm.board;
		return tm.PlayStoneWithoutBump(new[] { x, y }, b.dotsGrid, b.holesGrid, b.wallsGrid, b.blackHolesGrid, b.magneticFieldsGrid, b.wormholesGrid, b.colorChangersGrid);
	}

	public static GridAware At(Board board, float x, float y) => board.pushers.First(ga => ga.x == x && ga.y == y && !ga.isWall);
}
