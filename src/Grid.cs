/*
 * Builds a lookup of the pieces on a board. The constructor places each live, non-wall piece in a
 * width by height array at its truncated coordinates, and the query methods read that array to
 * find same-type neighbours in the four directions. Only the constructor writes the array, so a
 * new Grid is needed to see later moves.
 */
using System;
using System.Collections.Generic;
using static Eventz;
using UnityEngine;

[System.Serializable]
public class Grid {

  private Board board;
  private GridAware[, ] grid;

  /// <summary>
  /// Every placed piece must lie inside the board or indexing throws; when two pieces share a cell,
  /// the later one in the list wins.
  /// </summary>
  public Grid(Board board) {
    this.board = board;
    grid = new GridAware[board.mine.config.width, board.mine.config.height];
    board.pushers.ForEach(ga => {
      if(!ga.dead && !ga.isWall) {
        grid[(int) ga.x, (int) ga.y] = ga;
      }
    });
  }

  /// <summary>
  /// Each direction is tested border first, then emptiness, then type; the &amp;&amp; order stops
  /// before an index past the edge or a null cell is read.
  /// </summary>
  public List<GridAware>GetNeighborsWithSameType(GridAware ga) {
    List<GridAware> neighbors = new List<GridAware>();
    if (!IsAtNorthBorder(ga) && !IsEmptyAtNorth(ga) && HasSameTypeAtNorth(ga)) {
      neighbors.Add(GetNorthNeighbor(ga));  
    }
    if (!IsAtEastBorder(ga) && !IsEmptyAtEast(ga) && HasSameTypeAtEast(ga)) {
      neighbors.Add(GetEastNeighbor(ga));  
    }
    if (!IsAtSouthBorder(ga) && !IsEmptyAtSouth(ga) && HasSameTypeAtSouth(ga)) {
      neighbors.Add(GetSouthNeighbor(ga));  
    }
    if (!IsAtWestBorder(ga) && !IsEmptyAtWest(ga) && HasSameTypeAtWest(ga)) {
      neighbors.Add(GetWestNeighbor(ga));  
    }
    return neighbors;
  }

  public GridAware GetNorthNeighbor(GridAware ga) {
    return grid[(int) ga.x, (int) ga.y + 1];
  }

  public GridAware GetEastNeighbor(GridAware ga) {
    return grid[(int) ga.x + 1, (int) ga.y];
  }

  public GridAware GetSouthNeighbor(GridAware ga) {
    return grid[(int) ga.x, (int) ga.y - 1];
  }

  public GridAware GetWestNeighbor(GridAware ga) {
    return grid[(int) ga.x - 1, (int) ga.y];
  }

  public bool HasSameTypeAtNorth(GridAware ga) {
    return grid[(int) ga.x, (int) ga.y + 1].type == ga.type;
  }

  public bool HasSameTypeAtEast(GridAware ga) {
    return grid[(int) ga.x + 1, (int) ga.y].type == ga.type;
  }

  public bool HasSameTypeAtSouth(GridAware ga) {
    return grid[(int) ga.x, (int) ga.y - 1].type == ga.type;    
  }

  public bool HasSameTypeAtWest(GridAware ga) {
    return grid[(int) ga.x - 1, (int) ga.y].type == ga.type;    
  }

  /// <summary>
  /// ReferenceEquals tests for a null cell without going through any overloaded equality.
  /// </summary>
  public bool IsEmptyAtNorth(GridAware ga) {
    return ReferenceEquals(grid[(int) ga.x, (int) ga.y + 1], null);
  }

  public bool IsEmptyAtEast(GridAware ga) {
    return ReferenceEquals(grid[(int) ga.x + 1, (int) ga.y], null);
  }

  public bool IsEmptyAtSouth(GridAware ga) {
    return ReferenceEquals(grid[(int) ga.x, (int) ga.y - 1], null);
  }
  
  public bool IsEmptyAtWest(GridAware ga) {
    return ReferenceEquals(grid[(int) ga.x - 1, (int) ga.y], null);
  }

  /// <summary>
  /// Border tests compare the float coordinate exactly with the last row or column index.
  /// </summary>
  public bool IsAtNorthBorder(GridAware ga) {
    return ga.y == board.mine.config.height - 1;
  }

  public bool IsAtEastBorder(GridAware ga) {
    return ga.x == board.mine.config.width - 1;
  }

  public bool IsAtSouthBorder(GridAware ga) {
    return ga.y == 0;
  }

  public bool IsAtWestBorder(GridAware ga) {
    return ga.x == 0;
  }

}
