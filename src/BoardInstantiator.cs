/*
 * Builds the visible board for a mine under a given parent, then runs two markers around its
 * outline. InstantiateBoard places one tile per cell from the mine config and records the filled
 * cells in an int grid. It then spawns the board's initial pieces, registers their holders on the
 * Board, and starts AnimateBorder with that grid. AnimateBorder turns the outer sides of the
 * filled cells into corner points and edges and walks them into a closed path. FirstLine and
 * SecondLine then loop forever, moving border1 and border2 from the path's start to its middle in
 * opposite directions. All coroutines belong to this component, so the StopAllCoroutines call on
 * each rebuild ends the previous markers' loops.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BoardInstantiator : MonoBehaviour
{
	public GameObject stonePrefab;
	public GameObject placeholderPrefab;
	public GameObject wallPrefab;
	public GameObject emptyFieldPrefab;
	public GameObject blackHolePrefab;
	public GameObject wormHolePrefab;
	public GameObject magneticFieldPrefab;
	/// <summary>
	/// The two transforms animated along the outline; each build reparents them under the board's
	/// parent.
	/// </summary>
	public Transform border1;
	public Transform border2;

	public void InstantiateBoard(Board board, Transform parent) {
		// A value of 1 marks a cell that got a tile (placeholder, black hole, wormhole or magnetic
		// field). Cells in deathFieldPositions stay 0, and AnimateBorder treats them like the
		// space outside the board.
		var grid = new int[board.mine.config.width, board.mine.config.height];

		// Old children are cleared only outside tutorial mode and when the current mine's
		// tutorialNumber is negative; otherwise new objects are added beside the existing ones.
		// Destroy is deferred to the end of the frame, so removing children while iterating the
		// parent does not disturb the loop.
		if (!GameManager.tutorialMode && Score.currentMine.config.tutorialNumber < 0) {
			foreach (Transform child in parent) {
				// The border markers were moved under the board by an earlier call and stay.
				if (child == border1 || child == border2) continue;
				Destroy(child.gameObject);
			}
		}
		
		// Reset on every call so these lists hold only the pieces of this build.
		board.pushers = new List<GridAware>();
		board.gridAwareHolders = new List<GridAwareHolder>();
		board.nInitialPushers = 0;
	
		// x and y are floats so they compare directly with the configured positions, and are cast
		// to int only to index the grid. Precedence is fixed: death field, then black hole,
		// wormhole and magnetic field, and only an unlisted cell gets a placeholder.
		for (var x = 0f; x < board.mine.config.width; x++) {
			for (var y = 0f; y < board.mine.config.height; y++) {
				var placedPrefab = false;
				// A death-field cell gets no object here and keeps grid 0.
				foreach (var pos in board.mine.config.deathFieldPositions) {
					if (pos.x != x || pos.y != y) continue;
					placedPrefab = true;
					break;
				}
				if (placedPrefab) continue;
				foreach (var pos in board.mine.config.blackHolePositions) {
					if (pos.x != x || pos.y != y) continue;
					placedPrefab = true;
					var gO2 = Instantiate(blackHolePrefab, new Vector2(x, y), Quaternion.identity);
					gO2.transform.parent = parent;
					gO2.transform.localPosition = new Vector2(x, y);
					grid[(int) x, (int) y] = 1;
					break;
				}
				if (placedPrefab) continue;
				foreach (var pos in board.mine.config.wormHolePositions) {
					if (pos.x != x || pos.y != y) continue;
					placedPrefab = true;
					var gO3 = Instantiate(wormHolePrefab, new Vector2(x, y), Quaternion.identity);
					gO3.transform.parent = parent;
					gO3.transform.localPosition = new Vector2(x, y);
					grid[(int) x, (int) y] = 1;
					break;
				}
				if (placedPrefab) continue;
				foreach (var pos in board.mine.config.magneticFieldPositions) {
					if (pos.x != x || pos.y != y) continue;
					placedPrefab = true;
					var gO4 = Instantiate(magneticFieldPrefab, new Vector2(x, y), Quaternion.identity);
					gO4.transform.parent = parent;
					gO4.transform.localPosition = new Vector2(x, y);
					grid[(int) x, (int) y] = 1;
					break;
				}
				if (placedPrefab) continue;
				
				var gO1 = Instantiate(placeholderPrefab, new Vector2(x, y), Quaternion.identity);
				gO1.transform.parent = parent;
				gO1.transform.localPosition = new Vector2(x, y);
				grid[(int) x, (int) y] = 1;
				// A color changer is not a separate object: the placeholder tile itself is
				// restyled with the changer's type.
				foreach (var pos in board.mine.config.colorChangerPositions) {
					if (pos.x != x || pos.y != y) continue;
					gO1.GetComponent<PlaceholderSprite>().SetAsColorChanger(pos.type);
					break;
				}
			}
		}
	
		// Pieces are spawned over the tiles. Walls sit at z -0.3 while the rest keep z 0. A
		// death-field piece reuses the empty-field prefab, and a stone takes its color from the
		// piece's type.
		foreach (var gridAware in board.initialGridAwares) {
			GameObject gO;
			var z = 0f;
			if (gridAware.isWall) {
				gO = Instantiate(wallPrefab, new Vector2(gridAware.x, gridAware.y), Quaternion.identity);
				z = -0.3f;
			}
			else if (gridAware.isDeathField) {
				gO = Instantiate(emptyFieldPrefab, new Vector2(gridAware.x, gridAware.y), Quaternion.identity);
			} else {
				gO = Instantiate(stonePrefab, new Vector2(gridAware.x, gridAware.y), Quaternion.identity);
				gO.GetComponent<StoneColor>().SetType(gridAware.type);
			}
			gO.transform.parent = parent;
			gO.transform.localPosition = new Vector3(gridAware.x, gridAware.y, z);
			// Every spawned piece is registered in both lists, walls and death fields included,
			// but nInitialPushers counts only playable non-wall pieces. The prefab's own GridAware
			// takes the source type as both its current and initial type.
			var holder = gO.GetComponent<GridAwareHolder>();
			board.gridAwareHolders.Add(holder);
			board.pushers.Add(holder.ga);
			holder.ga.type = gridAware.type;
			holder.ga.initialType = gridAware.type;
			if (holder.ga.isPlayable && !holder.ga.isWall) board.nInitialPushers++;
		}

		// Each entry of board.deathFields, a list separate from the config positions, gets an
		// empty-field object; this does not change the grid.
		foreach (var deathField in board.deathFields) {
			var gameObject = Instantiate(emptyFieldPrefab, new Vector2(deathField.x, deathField.y), Quaternion.identity);
			gameObject.transform.parent = parent;
			gameObject.transform.localPosition = new Vector2(deathField.x, deathField.y);
		}
		
		border1.parent = parent;
		border2.parent = parent;
		// Only this board's markers run: the loops of an earlier board built in place stop.
		StopAllCoroutines();
		StartCoroutine(AnimateBorder(board, grid));
	}

	/// <summary>
	/// Needs at least one filled cell, since points[0] is read unconditionally.
	/// </summary>
	private IEnumerator AnimateBorder(Board board, int[,] grid) {
		var xDuration = board.mine.config.width / 30f;
		var yDuration = board.mine.config.height / 30f;
		var offset = 0.5f;
		var points = new List<Vector2>();
		var edges = new List<Edge>();
		
		// For each filled cell, every side that faces a 0 cell or the board edge adds its two
		// corners (kept unique in points) and one edge. Sides are recorded clockwise: left bottom
		// to top, top left to right, right top to bottom, bottom right to left. Corners lie at
		// cell centre ±0.5, which floats represent exactly, so the exact == comparisons in the
		// helpers match.
		for (var y = 0; y < board.mine.config.height; y++) {
			for (var x = 0; x < board.mine.config.width; x++) {
				if (grid[x, y] != 1) continue;
				if (HasEmptyFieldLeft(x, y, grid, board)) {
					if (!ContainsPoint(x - offset, y - offset, points)) {
						points.Add(new Vector2(x - offset, y - offset));
					}

					if (!ContainsPoint(x - offset, y + offset, points)) {
						points.Add(new Vector2(x - offset, y + offset));
					}
					edges.Add(new Edge(new Vector2(x - offset, y - offset), new Vector2(x - offset, y + offset)));
				}
				if (HasEmptyFieldTop(x, y, grid, board)) {
					if (!ContainsPoint(x - offset, y + offset, points)) {
						points.Add(new Vector2(x - offset, y + offset));
					}
					if (!ContainsPoint(x + offset, y + offset, points)) {
						points.Add(new Vector2(x + offset, y + offset));
					}
					edges.Add(new Edge(new Vector2(x - offset, y + offset), new Vector2(x + offset, y + offset)));
				}
				if (HasEmptyFieldRight(x, y, grid, board)) {
					if (!ContainsPoint(x + offset, y + offset, points)) {
						points.Add(new Vector2(x + offset, y + offset));
					}

					if (!ContainsPoint(x + offset, y - offset, points)) {
						points.Add(new Vector2(x + offset, y - offset));
					}
					edges.Add(new Edge(new Vector2(x + offset, y + offset), new Vector2(x + offset, y - offset)));
				}
				if (HasEmptyFieldBottom(x, y, grid, board)) {
					if (!ContainsPoint(x + offset, y - offset, points)) {
						points.Add(new Vector2(x + offset, y - offset));
					}
					if (!ContainsPoint(x - offset, y - offset, points)) {
						points.Add(new Vector2(x - offset, y - offset));
					}
					edges.Add(new Edge(new Vector2(x + offset, y - offset), new Vector2(x - offset, y - offset)));
				}
			}
		}
		
		var path = new List<Vector2>();
				
		// Row 0 is scanned first from x 0, so the first filled cell always has an empty left side,
		// and points[0] is its bottom-left corner.
		var point = points[0];
		
		// Each step tries up, right, down, then left, and moves one unit only if an edge joins the
		// two corners and the target is not already on the path. When nothing fits, the current
		// point is appended again, so the path grows every iteration and the loop ends after
		// points.Count steps. On a 1x1 board the walk goes (-0.5,-0.5) up, right, then down to
		// (0.5,-0.5), where both neighbours are already visited, so that point is appended and the
		// count reaches 4.
		while (path.Count < points.Count) {
			if (HasPointTop(point, points, offset*2) && HasEdgeBetween(point, point + Vector2.up * offset * 2, edges) && !ContainsPoint(point.x, point.y + offset * 2, path)) {
				path.Add(point);
				point += Vector2.up * offset * 2;
			}
			else if (HasPointRight(point, points, offset*2) && HasEdgeBetween(point, point + Vector2.right * offset * 2, edges) && !ContainsPoint(point.x + offset * 2, point.y, path)) {
				path.Add(point);
				point += Vector2.right * offset * 2;
			}
			else if (HasPointBottom(point, points, offset*2) && HasEdgeBetween(point, point + Vector2.down * offset * 2, edges) && !ContainsPoint(point.x, point.y - offset * 2, path)) {
				path.Add(point);
				point += Vector2.down * offset * 2;
			}
			else if (HasPointLeft(point, points, offset*2) && HasEdgeBetween(point, point + Vector2.left * offset * 2, edges) && !ContainsPoint(point.x - offset * 2, point.y, path)) {
				path.Add(point);
				point += Vector2.left * offset * 2;
			}
			else {
				path.Add(point);
			}
		}
		
		// This closes the loop: the 1x1 path becomes BL, TL, TR, BR, BL, five points.
		path.Add(path[0]);
		
		// Both markers use the same time per step, height/30 seconds, for example 0.2 s for a
		// height of 6.
		StartCoroutine(FirstLine(border1, yDuration, path));
		StartCoroutine(SecondLine(border2, yDuration, path));
		
		yield return new WaitForSeconds(0);
	}

	/// <summary>
	/// Tweens the marker through path[0] to path[Count/2], one point per step, then pauses 6
	/// seconds and restarts. On the five-point 1x1 path it visits indices 0 to 2: BL, TL, TR.
	/// </summary>
	private IEnumerator FirstLine(Transform border, float yDuration, List<Vector2> path) {
		
		while (true) {
			border.localPosition = path[0];
			for (int i = 0; i <= path.Count / 2; i++) {
				var p = path[i];
				border.DOLocalMove(p, yDuration).SetEase(Ease.Linear);
				yield return new WaitForSeconds(yDuration);
			}
			yield return new WaitForSeconds(6);
		}
	}

	/// <summary>
	/// Mirrors FirstLine backwards, from the last point down to path[Count/2]. On the five-point
	/// path, indices 4 to 2 give BL, BR, TR, so both markers leave the same corner and meet at the
	/// middle point.
	/// </summary>
	private IEnumerator SecondLine(Transform border, float yDuration, List<Vector2> path) {
		while (true) {
			border.localPosition = path[path.Count - 1];
			for (int i = path.Count - 1;  i >= path.Count / 2; i--) {
				var p = path[i];
				border.DOLocalMove(p, yDuration).SetEase(Ease.Linear);
				yield return new WaitForSeconds(yDuration);
			}
			yield return new WaitForSeconds(6);
		}
	}

	/// <summary>
	/// The four side tests treat the board edge and any 0 cell as empty; the bound is checked
	/// first, so the neighbour index stays inside the array.
	/// </summary>
	private static bool HasEmptyFieldLeft(int x, int y, int[,] grid, Board board) {
		if (x == 0) return true;
		if (grid[x - 1, y] == 0) return true;
		return false;
	}

	private static bool HasEmptyFieldRight(int x, int y, int[,] grid, Board board) {
		if (x == board.mine.config.width - 1) return true;
		if (grid[x + 1, y] == 0) return true;
		return false;
	}

	private static bool HasEmptyFieldBottom(int x, int y, int[,] grid, Board board) {
		if (y == 0) return true;
		if (grid[x, y - 1] == 0) return true;
		return false;
	}

	private static bool HasEmptyFieldTop(int x, int y, int[,] grid, Board board) {
		if (y == board.mine.config.height - 1) return true;
		if (grid[x, y + 1] == 0) return true;
		return false;
	}

	/// <summary>
	/// A linear scan with exact equality, used both to keep corners unique and to stop the walk
	/// from revisiting a corner.
	/// </summary>
	private static bool ContainsPoint(float x, float y, List<Vector2> points) {
		foreach (var p in points) {
			if (p.x == x && p.y == y) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The four neighbour tests look for a point exactly offset away along one axis; the walk
	/// passes 2 × 0.5, one cell.
	/// </summary>
	private static bool HasPointTop(Vector2 point, List<Vector2> points, float offset) {
		foreach (var p in points) {
			if (p.x == point.x && p.y == point.y + offset) {
				return true;
			}
		}
		return false;
	}

	private static bool HasPointRight(Vector2 point, List<Vector2> points, float offset) {
		foreach (var p in points) {
			if (p.y == point.y && p.x == point.x + offset) {
				return true;
			}
		}
		return false;
	}

	private static bool HasPointBottom(Vector2 point, List<Vector2> points, float offset) {
		foreach (var p in points) {
			if (p.x == point.x && p.y == point.y - offset) {
				return true;
			}
		}
		return false;
	}
	
	private static bool HasPointLeft(Vector2 point, List<Vector2> points, float offset) {
		foreach (var p in points) {
			if (p.y == point.y && p.x == point.x - offset) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// One outline side between two adjacent corners.
	/// </summary>
	public class Edge {
		public Vector2 p1;
		public Vector2 p2;

		public Edge(Vector2 p1, Vector2 p2) {
			this.p1 = p1;
			this.p2 = p2;
		}
	}
	
	/// <summary>
	/// Matches an edge stored in either orientation, so the walk can travel a side against its
	/// recorded clockwise direction.
	/// </summary>
	private static bool HasEdgeBetween(Vector2 p1, Vector3 p2, List<Edge> edges) {
		foreach (var edge in edges) {
			if (Util.Equal(edge.p1, p1) && Util.Equal(edge.p2, p2)) {
				return true;
			}
			
			if (Util.Equal(edge.p2, p1) && Util.Equal(edge.p1, p2)) {
				return true;
			}
		}
		return false;
	}
}
