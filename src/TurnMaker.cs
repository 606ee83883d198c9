/*
 * Resolves a play on the board in two forms. AllReactTo works on live GridAware objects through
 * their GoLeft/GoRight/GoUp/GoDown and Bump calls, and PlayStoneWithoutBump simulates the same
 * push on plain integer grids. In both, the played cell must qualify first (HasPlayableNeighbor,
 * or IsPlayable on the integer grid). The four straight lines from that cell are then resolved,
 * and a wall or active magnetic field in a line stops that line. Both return a count that starts
 * at one for the played cell, and both take board size from board.mine.config.
 */
using UnityEngine;

public class TurnMaker : MonoBehaviour
{
    public BoardManager bm;
    public Board board;

    public int AllReactTo(GridAware source)
    {
        int numKilledDots = 0;

        if (source.HasPlayableNeighbor())
        {
            // The played source itself counts as the first entry in the returned total.
            numKilledDots = 1;

            // Snapshot of occupied cells. Dead objects are left out unless they are walls, so a
            // removed dot reads as an empty gap. Every pusher still gets source as its lastSource,
            // including the ones left out.
            GridAware[,] grid = new GridAware[board.mine.config.width, board.mine.config.height];
            board.pushers.ForEach(ga =>
            {
                ga.lastSource = source;
                if (!ga.dead || ga.isWall)
                {
                    grid[(int)ga.x, (int)ga.y] = ga;
                }
            });

            var sx = (int)source.x;
            var sy = (int)source.y;

            //LEFT
            int leftIndex = 0;
            int leftTmp = sx;
            // Scans outward for the end of the contiguous run. An empty cell ends it at x+1. A
            // wall or active magnetic field blocks the whole line: leftIndex becomes sx so nothing
            // moves, leftTmp records the blocker for the rebound pass, and the blocker is bumped.
            // Reaching the edge leaves leftIndex at 0, so the run up to the border moves. Example:
            // sx=3 with cells 2 and 1 filled and 0 empty gives leftIndex 1, so cells 2 and 1 go
            // left.
            for (int x = sx - 1; x >= 0; x--)
            {
                if (IsNull(grid[x, sy]))
                {
                    leftIndex = x + 1;
                    break;
                }
                else if ( grid[x,sy].isWall || IsActiveMagneticField(grid, x, sy) )
                {
                    leftIndex = sx;
                    leftTmp = x;
                    grid[x, sy].Bump(source);
                    break;
                }
            }
            // Moves and counts each object in the run. With leftIndex equal to sx, after a
            // blocker, the loop does not run.
            for (int x = sx - 1; x >= leftIndex; x--)
            {
                if (IsNull(grid[x, sy]))
                {
                    break;
                }
                grid[x, sy].GoLeft(source);
                numKilledDots++;
            }

            //RIGHT
            int rightIndex = (int)(board.mine.config.width-1);
            int rightTmp = sx;
            // Mirror of the left scan. Without a gap or a blocker, rightIndex stays at the last
            // column.
            for (int x = sx + 1; x < board.mine.config.width; x++)
            {
                if (IsNull(grid[x, sy]))
                {
                    rightIndex = x - 1;
                    break;
                }
                else if ( grid[x,sy].isWall || IsActiveMagneticField(grid, x, sy) )
                {
                    rightIndex = sx;
                    rightTmp = x;
                    grid[x, sy].Bump(source);
                    break;
                }
            }
            for (int x = sx + 1; x <= rightIndex; x++)
            {
                if (IsNull(grid[x, sy]))
                {
                    break;
                }
                grid[x, sy].GoRight(source);
                numKilledDots++;
            }

            //DOWN
            int downIndex = 0;
            int downTmp = sy;
            // Same rules down the column toward row 0, and then up toward the top row.
            for (int y = sy - 1; y >= 0; y--)
            {
                if (IsNull(grid[sx, y]))
                {
                    downIndex = y + 1;
                    break;
                }
                else if ( grid[sx,y].isWall || IsActiveMagneticField(grid, sx, y))
                {
                    downIndex = sy;
                    downTmp = y;
                    grid[sx, y].Bump(source);
                    break;
                }
            }
            for (int y = sy - 1; y >= downIndex; y--)
            {
                if (IsNull(grid[sx, y]))
                {
                    break;
                }
                grid[sx, y].GoDown(source);
                numKilledDots++;
            }

            //UP
            int upIndex = (int)(board.mine.config.height-1);
            int upTmp = sy;
            for (int y = sy + 1; y < board.mine.config.height; y++)
            {
                if (IsNull(grid[sx, y]))
                {
                    upIndex = y - 1;
                    break;
                }
                else if ( grid[sx,y].isWall || IsActiveMagneticField(grid, sx, y)  )
                {
                    upIndex = sy;
                    upTmp = y;
                    grid[sx, y].Bump(source);
                    break;
                }
            }
            for (int y = sy + 1; y <= upIndex; y++)
            {
                if (IsNull(grid[sx, y]))
                {
                    break;
                }
                grid[sx, y].GoUp(source);
                numKilledDots++;
            }

            //REBOUND
            if (numKilledDots > 0)
            {
                // Rebound: for a blocked line, every object between the source and the blocker
                // stayed put and is bumped instead. For an open line the Tmp value still equals
                // the source coordinate, so its loop does not run. Example: sx=3 with a wall at 1
                // gives leftTmp=1 and bumps cell 2 only.
                for (int x = sx - 1; x > leftTmp; x--)
                {
                    if (IsNull(grid[x, sy])) break;
                    grid[x, sy].Bump(source);
                }
                for (int x = sx + 1; x < rightTmp; x++)
                {
                    if (IsNull(grid[x, sy])) break;
                    grid[x, sy].Bump(source);
                }
                for (int y = sy - 1; y > downTmp; y--)
                {
                    if (IsNull(grid[sx, y])) break;
                    grid[sx, y].Bump(source);
                }
                for (int y = sy + 1; y < upTmp; y++)
                {
                    if (IsNull(grid[sx, y])) break;
                    grid[sx, y].Bump(source);
                }
                // Signals the grid change once, after all moves and bumps for this play.
                Eventz.OnUpdatedGrid.Emit();
            }
            // The source is retired after its lines are resolved. The follow-up checks below skip
            // it because it is now dead.
            source.dead = true;

            board.pushers.ForEach(ga =>
            {
                if (!ga.dead && !ga.isWall && ga.isPlayable)
                {
                    // The wormhole check runs only when exactly two wormholes exist. The black
                    // hole check runs for every live, playable, non-wall pusher.
                    if (board.wormholes.Count == 2) ga.CheckIfStillOnWormHole ();
                    ga.CheckIfNextToBlackHole ();
                }
            });
        }

        // Runs whether or not the play qualified, so every pusher's previous position is
        // overwritten even when nothing moved.
        board.pushers.ForEach(ga =>
            {
                ga.SavePreviousPosition();
            });

        return numKilledDots;
    }

    /// <summary>
    /// Simulates a play in place: dots holds -1 for empty or a type value, and the feature grids
    /// mark cells with 1. Only dots is written. Wormhole, black hole, death field and colour
    /// changer positions for the passes after the push come from the board's lists. Returns the
    /// number of dots removed: the played one, any pushed off an edge, and those cleared by death
    /// fields or black holes.
    /// </summary>
    public int PlayStoneWithoutBump(int[] source, int[,] dots, int[,] holes, int[,] walls, int[,] blackHoles, int [,] magneticFields, int[,] wormholes, int[,] colorChangers, bool log = false)
    {
        int numKilledDots = 0;
        int x = source[0];
        int y = source[1];

        // A wall at the source rejects the play even when IsPlayable holds.
        bool isPlayable = IsPlayable(dots, x, y);
        bool isWall = walls[source[0], source[1]] == 1;

        if (isPlayable && !isWall)
        {
            dots[x, y] = -1;
            numKilledDots++;

            // UP
            int upIndex = y;
            // An empty non-wall cell, a hole or a black hole ends the run one cell before it, so
            // the last dot is pushed onto that cell. A wall, or a magnetic field holding a dot,
            // blocks the line and resets upIndex to y. Otherwise the run extends, and reaching the
            // top edge leaves upIndex at height-1.
            for (int i = y + 1; i < board.mine.config.height; i++)
            {
                int tmpDot = dots[x, i];
                if ((tmpDot == -1 && walls[x, i] < 1) || holes[x, i] == 1 || blackHoles [x, i] == 1)
                {
                    upIndex = i - 1;
                    break;
                }
                else if ( (walls[x, i] == 1) || ( magneticFields[x,i] == 1 && tmpDot > -1 ) )
                {
                    upIndex = y;
                    break;
                }
                upIndex = i;
            }

            // Shifts from the far end back toward the source so no dot is overwritten before it
            // moves. A dot in the top row has nowhere to go and is counted as removed. Example:
            // height 5, y=1, rows 2 to 4 filled: row 4 is removed, row 3 moves to 4, row 2 moves
            // to 3, and row 2 is cleared.
            for (int i = upIndex; i > y; i--)
            {
                if (i + 1 < board.mine.config.height)
                {
                    dots[x, i + 1] = dots[x, i];
                }
                else {
                    numKilledDots++;
                }
                dots[x, i] = -1;
            }

            // RIGHT
            int rightIndex = x;
            // Same rules along the row to the right, with width-1 as the edge.
            for (int i = x + 1; i < board.mine.config.width; i++)
            {
                int tmpDot = dots[i, y];
                if ( ( tmpDot == -1 && walls[i,y] < 1 ) || holes[i,y] == 1 || blackHoles [i, y] == 1)
                {
                    rightIndex = i - 1;
                    break;
                } 
                else if ( walls[i, y] == 1 || ( magneticFields[i,y] == 1 && tmpDot > -1 ) )
                {
                    rightIndex = x;
                    break;
                }
                rightIndex = i;
            }

            for (int i = rightIndex; i > x; i--)
            {
                if (i + 1 < board.mine.config.width)
                {
                    dots[i + 1, y] = dots[i, y];
                }
                else {
                    numKilledDots++;
                }
                dots[i, y] = -1;
            }

            // DOWN
            int downIndex = y;
            for (int i = y - 1; i >= 0; i--)
            {
                int tmpDot = dots[x, i];
                if ((tmpDot == -1 && walls[x, i] < 1) || ( holes[x,i] == 1 || blackHoles [x, i] == 1) )
                {
                    downIndex = i + 1;
                    break;
                }
                else if ( (walls[x, i] == 1) || ( magneticFields[x,i] == 1 && tmpDot > -1 ) )
                {
                    downIndex = y;
                    break;
                }
                downIndex = i;
            }
            // The down and left shifts mirror this and start at the far end too. Row or column 0
            // is the edge where a dot falls off and is counted.
            for (int i = downIndex; i < y; i++)
            {
                if (i - 1 >= 0)
                {
                    dots[x, i - 1] = dots[x, i];
                }
                else {
                    numKilledDots++;
                }
                dots[x, i] = -1;
            }

            // LEFT
            int leftIndex = x;
            for (int i = x - 1; i >= 0; i--)
            {
                int tmpDot = dots[i, y];
                if ( ( tmpDot == -1 && walls[i,y] < 1 ) || ( holes[i,y] == 1 || blackHoles [i, y] == 1 ) )
                {
                    leftIndex = i + 1;
                    break;
                }
                else if ( (walls[i, y] == 1) || ( magneticFields[i,y] == 1 && tmpDot > -1 ) )
                {
                    leftIndex = x;
                    break;
                }
                leftIndex = i;
            }

            for (int i = leftIndex; i < x; i++)
            {
                if (i - 1 >= 0)
                {
                    dots[i - 1, y] = dots[i, y];
                }
                else {
                    numKilledDots++;
                }
                dots[i, y] = -1;
            }

            // Dots on death fields are cleared, and only cells that actually held a dot add to the
            // count.
            board.deathFields.ForEach(df =>
                {
                    if (dots[(int)df.x, (int)df.y] > -1)
                    {
                        numKilledDots++;
                    }
                    dots[(int)df.x, (int)df.y] = -1;
                });

            // With exactly two wormholes their cell contents swap. Each wormhole whose cell held a
            // dot before the swap is flagged as used.
            if (board.wormholes.Count == 2)
            {
                int i0 = dots[(int)board.wormholes[0].x, (int)board.wormholes[0].y];
                int i1 = dots[(int)board.wormholes[1].x, (int)board.wormholes[1].y];

                dots [(int)board.wormholes [0].x, (int)board.wormholes [0].y] = i1;
                dots [(int)board.wormholes [1].x, (int)board.wormholes [1].y] = i0;

                if (i0 > -1) board.wormholes [0].wormholeUsed = true;
                if (i1 > -1) board.wormholes [1].wormholeUsed = true;
            }

            // first, kill the dot in blackhole
            board.blackHoles.ForEach(bh =>
            {
                // This pass runs after the wormhole swap, so a dot just swapped next to a black
                // hole is removed too. The black hole cell is always cleared, and each orthogonal
                // neighbour dot is removed unless it sits on a magnetic field.
                int bx = (int)bh.x;
                int by = (int)bh.y;

                if (dots[bx, by] > -1)
                {
                    numKilledDots++;
                }
                dots[bx,by] = -1;

                if (bx - 1 >= 0 && dots[bx - 1, by] > -1 && magneticFields[bx - 1, by] == 0)
                {
                    numKilledDots++;
                    dots[bx - 1, by] = -1;
                }
                if (bx + 1 < board.mine.config.width && dots[bx + 1, by] > -1 && magneticFields[bx + 1, by] == 0)
                {
                    numKilledDots++;
                    dots[bx + 1, by] = -1;
                }
                if (by - 1 >= 0 && dots[bx, by - 1] > -1 && magneticFields[bx , by - 1] == 0)
                {
                    numKilledDots++;
                    dots[bx, by - 1] = -1;
                }
                if (by + 1 < board.mine.config.height && dots[bx, by + 1] > -1 && magneticFields[bx , by + 1] == 0)
                {
                    numKilledDots++;
                    dots[bx, by + 1] = -1;
                }
            });

            // Color changers
            board.colorChangers.ForEach(cc =>
                {
                    // A dot on a colour changer takes colorChangerType. Empty changer cells stay
                    // empty and unflagged.
                    if ( dots [(int)cc.x, (int)cc.y] > -1 ) {
                        dots [(int)cc.x, (int)cc.y] = cc.colorChangerType;
                        cc.colorChangeUsed = true;
                    }
                }
            );
        }

        return numKilledDots;
    }

    /// <summary>
    /// True when any of the four orthogonal neighbours holds the same type. An empty cell is never
    /// playable: its type is -1, and HasType rejects -1 cells.
    /// </summary>
    public bool IsPlayable(int[,] dots, int x, int y)
    {
        int type = dots[x, y];
        return HasType(dots, type, x, y + 1)
          || HasType(dots, type, x + 1, y)
          || HasType(dots, type, x, y - 1)
          || HasType(dots, type, x - 1, y);
    }

    private bool IsNull(GridAware ga)
    {
        // ReferenceEquals compares the reference alone, bypassing any overloaded == operator.
        return System.Object.ReferenceEquals(ga, null);
    }

    private bool IsNull(GridAware[,] grid, int x, int y)
    {
        // Coordinates off the board count as empty.
        return (x < 0 || y < 0 || x >= board.mine.config.width || y >= board.mine.config.height || IsNull(grid[x, y]));
    }

    private bool HasType(int[,] dots, int type, int x, int y)
    {
        // Out-of-range and empty cells never match; otherwise the type must be exactly equal.
        if (x < 0 || y < 0 || x >= board.mine.config.width || y >= board.mine.config.height || dots[x, y] == -1)
        {
            return false;
        }
        return dots[x, y] == type;
    }

    private bool IsActiveMagneticField(GridAware[,] grid, int x, int y)
    {
        // A cell counts as an active field only while a live, playable object sits on it and its
        // coordinates match an entry in board.magneticFields. The whole list is scanned with no
        // early exit.
        if (x < 0 || y < 0 || x >= board.mine.config.width || y >= board.mine.config.height || IsNull(grid[x, y]))
        {
            return false;
        }

        bool isMagneticField = false;
        if (!grid[x, y].dead && grid[x, y].isPlayable)
        {
            board.magneticFields.ForEach(gp =>
                {
                    if (gp.x == x && gp.y == y)
                    {
                        isMagneticField = true;
                    }
                });
        }
        return isMagneticField;
    }
}
