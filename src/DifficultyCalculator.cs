/*
 * Runs an exhaustive depth-first search over stone picks on a mine and reports statistics about
 * the solutions it finds. CalculateDifficulty is a coroutine that first turns the mine config into
 * a Board, with GridAware lists and integer grids. It then tries every cell as the pick for each
 * turn, with y advancing fastest, and plays stones through turnMaker.PlayStoneWithoutBump. It
 * backtracks with CurrentPathCanBeIncremented, IncrementPath and LastPathThatCanBeIncremented. A
 * board with no stones left counts as a solution, and solution lengths and shared opening and
 * closing picks are tallied into the log text. FindClusters is a separate flood fill that counts
 * same-type groups on a grid.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DifficultyCalculator : MonoBehaviour {
    /// <summary>
    /// Object whose Text component Log overwrites with each report.
    /// </summary>
    public GameObject log;

    /// <summary>
    /// Yields a null frame after setup, every 50,000 trials and after each solution found, so the
    /// search spreads over many frames. Runs until every pick sequence of up to nTurns moves has
    /// been tried.
    /// </summary>
    public IEnumerator CalculateDifficulty(Mine mine, TurnMaker turnMaker) {
        int nAlivePushers              = 0;
        int solutionCounter            = 0;
        var allScoresFoundSoFar        = new List<int>();
        var scores                     = new List<int>();
        // Each solution is stored as the list of cells picked, in turn order.
        var solutions                  = new List<List<MineConfig.GridPos>>();
        List<MineConfig.GridPos> solution = new List<MineConfig.GridPos>();

        //----------------------------------------------------
        // INIT MINE ELEMENTS
        //----------------------------------------------------
        Board board = new Board(mine);
        // turnMaker is handed this board before any stone is played.
        turnMaker.board = board;
        
        // Cells are visited with float coordinates, which are passed to GridAware as they are and
        // cast back to int when the grids are filled below. Death fields, walls, black holes and
        // wormholes end the checks for their cell. Color changers and magnetic fields do not, so a
        // stone can still be placed on them.
        for (float x = 0; x < board.mine.config.width; x++) {
            for (float y = 0; y < board.mine.config.height; y++) {
                bool isDeathField = false;
                foreach (MineConfig.GridPos gridPos in board.mine.config.deathFieldPositions) {
                    if (gridPos.x == x && gridPos.y == y) {
                        isDeathField               = true;
                        GridAware gridAwareSolFind = new GridAware(x, y, board);
                        gridAwareSolFind.isDeathField = true;
                        board.deathFields.Add(gridAwareSolFind);
                        break;
                    }
                }
                if (isDeathField) {
                    continue;
                }
                
                bool isWall = false;
                foreach (MineConfig.GridPos gridPos in board.mine.config.wallPositions) {
                    if (gridPos.x == x && gridPos.y == y) {
                        isWall                       = true;
                        // A wall gets two GridAwares: one in initialGridAwares and one in pushers,
                        // whose initialIndex is the position of that first entry in
                        // initialGridAwares.
                        GridAware gridAwareSolFind      = new GridAware(x, y, board);
                        gridAwareSolFind.isWall         = true;
                        board.initialGridAwares.Add(gridAwareSolFind);
                        GridAware gridAware         = new GridAware(x, y, board);
                        gridAware.initialIndex      = board.initialGridAwares.Count - 1;
                        gridAware.isWall            = true;
                        board.pushers.Add(gridAware);
                        break;
                    }
                }
                if (isWall) {
                    continue;
                }

                foreach (MineConfig.GridPos gridPos in board.mine.config.colorChangerPositions) {
                    if (gridPos.x == x && gridPos.y == y) {
                        GridAware gridAware      = new GridAware(x, y, board);
                        gridAware.isColorChanger = true;
                        gridAware.colorChangerType = gridPos.type;
                        board.colorChangers.Add(gridAware);
                        break;
                    }
                }

                bool isBlackHole = false;
                foreach (MineConfig.GridPos gridPos in board.mine.config.blackHolePositions) {
                    if (gridPos.x == x && gridPos.y == y) {
                        isBlackHole               = true;
                        GridAware gridAwareSolFind   = new GridAware(x, y, board);
                        gridAwareSolFind.isBlackHole = true;
                        board.blackHoles.Add(gridAwareSolFind);
                        break;
                    }
                }
                if (isBlackHole) {
                    continue;
                }

                bool isWormHole = false;
                // Only the first two configured wormhole positions become wormholes; cells of
                // later entries fall through to the remaining checks.
                foreach (MineConfig.GridPos gridPos in board.mine.config.wormHolePositions.Take(2).ToList()) {
                    if (gridPos.x == x && gridPos.y == y) {
                        isWormHole               = true;
                        GridAware gridAwareSolFind  = new GridAware(x, y, board);
                        gridAwareSolFind.isWormHole = true;
                        board.wormholes.Add(gridAwareSolFind);
                        break;
                    }
                }
                if (isWormHole) {
                    continue;
                }

                foreach (MineConfig.GridPos gridPos in board.mine.config.magneticFieldPositions) {
                    if (gridPos.x == x && gridPos.y == y) {
                        GridAware gridAware          = new GridAware(x, y, board);
                        gridAware.isMagneticField    = true;
                        board.magneticFields.Add(gridAware);
                        break;
                    }
                }

                // Stones are only read inside the border margin. With width 8 and
                // distanceFromBorder 1, x runs from 1 to 6, so a stone listed at x = 0 is dropped.
                if (x >= board.mine.config.distanceFromBorder && x < board.mine.config.width - board.mine.config.distanceFromBorder &&
                    y >= board.mine.config.distanceFromBorder && y < board.mine.config.height - board.mine.config.distanceFromBorder &&
                    board.mine.config.stones.Count > 0) {

                    foreach (MineConfig.GridPos gridPos in board.mine.config.stones) {
                        if (gridPos.x == x && gridPos.y == y) {
                            // With findSolutions off, the stone is also recorded in
                            // initialGridAwares. The pushers entry below is added either way and
                            // keeps its starting type in initialType.
                            if (!board.mine.config.findSolutions) {
                                GridAware gridAware = new GridAware(x, y, board);
                                gridAware.isPlayable = true;
                                gridAware.type = gridPos.type;

                                board.initialGridAwares.Add(gridAware);
                            }

                            GridAware gridAware2 = new GridAware(x, y, board);
                            gridAware2.isPlayable = true;
                            gridAware2.type = gridPos.type;
                            gridAware2.initialType = gridAware2.type;
                            gridAware2.SavePreviousPosition();
                            board.pushers.Add(gridAware2);
                            break;
                        }
                    }
                }
            }
        }

        // Walls live in pushers but go into wallsGrid rather than dotsGrid, so dotsGrid receives
        // stone types only; the other grids mark their features with 1.
        board.pushers.ForEach(ga => {if (!ga.isWall) board.dotsGrid[(int)ga.x, (int)ga.y] = ga.type;});
        board.deathFields.ForEach(ga => {board.holesGrid[(int)ga.x, (int)ga.y] = 1;});
        board.pushers.ForEach(ga => {if (ga.isWall) board.wallsGrid[(int)ga.x, (int)ga.y] = 1;});
        board.blackHoles.ForEach(ga => {board.blackHolesGrid[(int)ga.x, (int)ga.y] = 1;});
        board.magneticFields.ForEach(ga => {board.magneticFieldsGrid[(int)ga.x, (int)ga.y] = 1;});
        board.wormholes.ForEach(ga => {board.wormholesGrid[(int)ga.x, (int)ga.y] = 1;});
        board.colorChangers.ForEach(ga => {board.colorChangersGrid[(int)ga.x, (int)ga.y] = 1;});
        
        float nInitialPushers = 0;
        for (int x = 0; x < mine.config.width; x++) {
            for (int y = 0; y < mine.config.height; y++) {
                // A non-negative dotsGrid value marks a cell holding a stone; the solution test in
                // the search uses the same check.
                if (board.dotsGrid[x, y] >= 0) {
                    nInitialPushers++;
                }
            }
        }

        // Lets a frame pass between setup and the search.
        yield return null;

        //----------------------------------------------------
        // DETERMINE DIFFICULTY
        //----------------------------------------------------
        int nTurns                 = 20; // maximum path length
        // paths[t] holds the [x, y] cell picked at turn t; every pick starts at (0, 0), the first
        // cell tried.
        var paths                  = new List<int[]>(nTurns);
        for (int t = 0; t < nTurns; t++) {
            paths.Add(new[] {0, 0});
        }
        board.Reset();

        // trialsCounter counts every pick tried; it is a double and is cast to int only for the
        // every-50,000 test.
        int turn                 = 0;
        double trialsCounter     = 0;
        float                                  solverStopwatchStartTime      = Time.realtimeSinceStartup;
        float sumDeadEnds = 0f;
        float sumSolutionLength = 0f;
        float                       avgSolutionLength          = 0f;

        List<int> pusherTypes = new List<int>();
        var solutionStats     = new Dictionary<string, int>();
        // smallestSolution stays -1 and nSmallestSolutions stays 0 until a solution is found.
        int       smallestSolution = -1;
        int       nSmallestSolutions = 0;

        // Counts solutions per opening and closing signature, built below.
        var equalTurns       = new Dictionary<string, int>();
        float             equality       = 0f;
        float        equalityPercentage  = 0f;
        float             avgEquality        = 0f;

        board.Reset();

        // Collects each distinct stone type present at the start.
        for (int x = 0; x < mine.config.width; x++) {
            for (int y = 0; y < mine.config.height; y++) {
                if (board.dotsGrid[x, y] >= 0 && !pusherTypes.Contains(board.dotsGrid[x, y])) {
                    pusherTypes.Add(board.dotsGrid[x, y]);
                }
            }
        }
        int nPusherTypes = pusherTypes.Count;

        // Each pass tries the pick paths[turn] on the board produced by picks 0 to turn-1. A pick
        // that removes blocks moves the search one turn deeper. A failed pick advances paths[turn]
        // to the next cell, and once it has passed the last cell the search backtracks to the
        // deepest earlier turn that can still advance. The loop ends when no earlier turn can.
        while (true) {
            int[] pusher = paths[turn];
            trialsCounter++;

            // show log
            if ((int) trialsCounter % 50000 == 0) {
                // Every 50,000 trials the current statistics are written to the log and the
                // coroutine yields a frame.
                float stopwatchStop = Time.realtimeSinceStartup - solverStopwatchStartTime;
                avgSolutionLength   = sumSolutionLength / solutions.Count;

                // equality adds up the counts of equalTurns signatures shared by more than one
                // solution, and avgEquality is their mean group size. Example: counts A=3, B=1,
                // C=2 with 6 solutions give equality 5, equality perc 5/6 and avg equality 2.5.
                equality    = equalTurns.Where(x => x.Value > 1).Sum(x => x.Value);
                equalityPercentage = equality / solutions.Count;
                avgEquality = equality / equalTurns.Where(x => x.Value > 1).Count();

                if (solutions.Count > 0) {
                    // Lengths are stored as string keys, so they are parsed to int before sorting.
                    // Example: {"7": 2, "5": 4} gives smallestSolution 5 and nSmallestSolutions 4.
                    smallestSolution = solutionStats.Select(s => int.Parse(s.Key)).ToList().OrderBy(s => s).ToList()[0];
                    nSmallestSolutions = solutionStats[string.Empty + smallestSolution];
                }

                Log(solutions.Count + " solutions:\n  " 
                    + string.Join("\n  ", solutionStats.Select(el => el.Key + ": " + el.Value).ToArray())
                    + "\n\navg solution length: " + avgSolutionLength  
                    + "\nn smalles solution: " + nSmallestSolutions 
                    + "\n\nequality: " + equality 
                    + "\nequality perc: " + equalityPercentage 
                    + "\navg equality: " + avgEquality
                    + "\n\nn dead ends: " + sumDeadEnds
                    + "\n\ntrials: " + string.Format("{0:N0}", trialsCounter) 
                    + "\ntrials per second: " + string.Format("{0:N0}", (trialsCounter / stopwatchStop))
                );

                yield return null;
            }

            // play stone
            int numBlocksKilled   = board.dotsGrid[pusher[0], pusher[1]] >= 0 ? turnMaker.PlayStoneWithoutBump(pusher, board.dotsGrid, board.holesGrid, board.wallsGrid, board.blackHolesGrid, board.magneticFieldsGrid, board.wormholesGrid, board.colorChangersGrid, paths[0][0] == 1 && paths[0][1] == 0 && turn == 0) : -1;

            // numBlocksKilled is -1 when the picked cell holds no stone, so PlayStoneWithoutBump
            // runs only on stone cells. Its last argument is true only on turn 0 while the first
            // pick is (1, 0).
            if (numBlocksKilled > 0) {
                // At the last allowed turn (index nTurns - 1) the search cannot go deeper, so the
                // board is checked here for a solution of nTurns moves.
                if (turn + 1 < nTurns) {
                    turn++;
                } else {
                    // evaluate solution
                    nAlivePushers = 0;
                    for (int x = 0; x < mine.config.width; x++) {
                        for (int y = 0; y < mine.config.height; y++) {
                            if (board.dotsGrid[x, y] >= 0) {
                                nAlivePushers++;
                            }
                        }
                    }

                    // A solution is a board with no stones left; its length is the number of turns
                    // played, this one included.
                    if (nAlivePushers == 0) {
                        solutionCounter++;
                        // allScoresFoundSoFar keeps each distinct length once, while scores keeps
                        // one entry per solution.
                        if (!allScoresFoundSoFar.Contains(turn + 1)) {
                            allScoresFoundSoFar.Add(turn + 1);
                        }
                        scores.Add(turn + 1);

                        solution = new List<MineConfig.GridPos>();
                        // The picks up to and including the current turn's are copied.
                        for (int i = 0; i <= turn; i++) {
                            int[] position = paths[i];
                            solution.Add(new MineConfig.GridPos(position[0], position[1]));
                        }

                        solutions.Add(solution);
                        // solutionStats counts solutions per length, keyed by the length as a
                        // string.
                        if (solutionStats.ContainsKey(string.Empty + solution.Count)) {
                            solutionStats[string.Empty + solution.Count]++;
                        } else {
                            solutionStats.Add(string.Empty + solution.Count, 1);
                        }

                        sumSolutionLength += solution.Count;
                        

                        // equal turns
                        if (solution.Count > 3) {
                            // Solutions with more than 3 moves are grouped by a signature of their
                            // first two picks, their length and their last two picks, e.g.
                            // "0,1-2,2-5-3,0-1,1"; solutions sharing a signature count toward
                            // equality.
                            string toAdd = solution[0].x + "," + solution[0].y + "-" 
                                + solution[1].x + "," + solution[1].y + "-"
                                + solution.Count + "-"
                                + solution[solution.Count - 2].x + "," + solution[solution.Count - 2].y + "-"
                                + solution[solution.Count - 1].x + "," + solution[solution.Count - 1].y;

                            if (equalTurns.ContainsKey(toAdd)) {
                                equalTurns[toAdd]++;
                            } else {
                                equalTurns.Add(toAdd, 1);
                            }
                        }

                        // Yields a frame after each solution found.
                        yield return null;
                    }

                    // The board goes back to before this turn's move, which then counts as failed:
                    // the next cell for this turn is tried, or the search backtracks.
                    board.Reset();
                    for (int i = 0; i < turn; i++) {
                        turnMaker.PlayStoneWithoutBump(paths[i], board.dotsGrid, board.holesGrid, board.wallsGrid, board.blackHolesGrid, board.magneticFieldsGrid, board.wormholesGrid, board.colorChangersGrid, false);
                    }
                    numBlocksKilled = -1;
                }
            }
            // A pick that removes nothing (0) is handled the same way as a pick on an empty cell
            // (-1).
            if (numBlocksKilled <= 0) {
                // CurrentPathCanBeIncremented is false only at the last cell (width - 1, height -
                // 1). Until then, the next cell is tried at the same turn without resetting the
                // board.
                if (CurrentPathCanBeIncremented(pusher, mine)) {
                    IncrementPath(paths, turn, mine);
                    continue;
                }

                // When the pick at this turn has passed every cell, the search backtracks to the
                // deepest earlier turn whose pick can still advance. A result of -1 means every
                // earlier pick is at the last cell, and the search is over.
                int lastPathThatCanBeIncremented = LastPathThatCanBeIncremented(paths, turn, mine);

                if (lastPathThatCanBeIncremented >= 0) {
                    // evaluate solution
                    sumDeadEnds++;
                    nAlivePushers = 0;
                    for (int x = 0; x < mine.config.width; x++) {
                        for (int y = 0; y < mine.config.height; y++) {
                            if (board.dotsGrid[x, y] >= 0) {
                                nAlivePushers++;
                            }
                        }
                    }

                    if (nAlivePushers == 0) {
                        solutionCounter++;
                        if (!allScoresFoundSoFar.Contains(turn)) {
                            allScoresFoundSoFar.Add(turn);
                        }
                        scores.Add(turn);

                        solution = new List<MineConfig.GridPos>();
                        // Copies only the picks that were played; paths[turn] sits at the last
                        // cell and is not part of the solution.
                        for (int i = 0; i < turn; i++) {
                            int[] position = paths[i];
                            solution.Add(new MineConfig.GridPos(position[0], position[1]));
                        }

                        solutions.Add(solution);
                        if (solutionStats.ContainsKey(string.Empty + solution.Count)) {
                            solutionStats[string.Empty + solution.Count]++;
                        } else {
                            solutionStats.Add(string.Empty + solution.Count, 1);
                        }

                        sumSolutionLength += solution.Count;
                        

                        // equal turns
                        if (solution.Count > 3) {
                            string toAdd = solution[0].x + "," + solution[0].y + "-" 
                                + solution[1].x + "," + solution[1].y + "-"
                                + solution.Count + "-"
                                + solution[solution.Count - 2].x + "," + solution[solution.Count - 2].y + "-"
                                + solution[solution.Count - 1].x + "," + solution[solution.Count - 1].y;

                            if (equalTurns.ContainsKey(toAdd)) {
                                equalTurns[toAdd]++;
                            } else {
                                equalTurns.Add(toAdd, 1);
                            }
                        }

                        yield return null;
                    }

                    // Advances the pick at the backtrack turn and resets every deeper pick to (0,
                    // 0). Example on a 3x2 grid: picks [(0,1), (2,1)] at turn 1 backtrack to turn
                    // 0, which moves to (1,0), while turn 1 goes back to (0,0).
                    IncrementPath(paths, lastPathThatCanBeIncremented, mine);
                    for (int i = lastPathThatCanBeIncremented + 1; i < nTurns; i++) {
                        paths[i] = new[] {0, 0};
                    }

                    turn = lastPathThatCanBeIncremented;
                    // The board is rebuilt from the picks before the new turn; the advanced pick
                    // itself is played on the next pass of the loop.
                    board.Reset();

                    for (int i = 0; i < turn; i++) {
                        turnMaker.PlayStoneWithoutBump(paths[i], board.dotsGrid, board.holesGrid, board.wallsGrid, board.blackHolesGrid, board.magneticFieldsGrid, board.wormholesGrid, board.colorChangersGrid, false);
                    }
                } else {
                    // No earlier turn can advance, so every pick sequence has been tried.
                    break;
                }
            }
        }

        // log
        avgSolutionLength   = sumSolutionLength / solutions.Count;

        // The final statistics use the same formulas as the periodic report, without the trial
        // counts.
        equality    = equalTurns.Where(x => x.Value > 1).Sum(x => x.Value);
        equalityPercentage = equality / solutions.Count;
        avgEquality = equality / equalTurns.Where(x => x.Value > 1).Count();

        if (solutions.Count > 0) {
            smallestSolution = solutionStats.Select(s => int.Parse(s.Key)).ToList().OrderBy(s => s).ToList()[0];
            nSmallestSolutions = solutionStats[string.Empty + smallestSolution];
        }

        Log(solutions.Count + " solutions:\n  " 
            + string.Join("\n  ", solutionStats.Select(el => el.Key + ": " + el.Value).ToArray())
            + "\n\navg solution length: " + avgSolutionLength  
            + "\nn smalles solution: " + nSmallestSolutions 
            + "\n\nequality: " + equality 
            + "\nequality perc: " + equalityPercentage 
            + "\navg equality: " + avgEquality
            + "\n\nn dead ends: " + sumDeadEnds 
        );

        print("done");
        print(nSmallestSolutions);
    }

    /// <summary>
    /// True unless the pick is the last cell (width - 1, height - 1). On a 3x2 grid, (2,0) can
    /// still advance but (2,1) cannot.
    /// </summary>
    private bool CurrentPathCanBeIncremented(int[] pusher, Mine mine) {
        return pusher[0] + 1 < mine.config.width || pusher[1] + 1 < mine.config.height;
    }

    /// <summary>
    /// Steps the pick at paths[turn] in place, y first: on a 3x2 grid the order is (0,0), (0,1),
    /// (1,0), (1,1), (2,0), (2,1). Callers check that the pick can advance first, because at the
    /// last cell x would move past width - 1.
    /// </summary>
    private void IncrementPath(List<int[]> paths, int turn, Mine mine) {
        if (paths[turn][1] + 1 < mine.config.height) {
            paths[turn][1]++;
        } else {
            paths[turn][0]++;
            paths[turn][1] = 0;
        }
    }

    /// <summary>
    /// Scans from the turn before currentTurn down to 0 and returns the deepest turn whose pick is
    /// not the last cell, or -1 when there is none. With currentTurn 0 it returns -1 at once.
    /// </summary>
    private int LastPathThatCanBeIncremented(List<int[]> paths, int currentTurn, Mine mine) {
        for (int i = currentTurn - 1; i >= 0; i--) {
            if (paths[i][0] + 1 < mine.config.width || paths[i][1] + 1 < mine.config.height) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Replaces the log text rather than appending to it, prefixed with two line breaks.
    /// </summary>
    private void Log(string solver = "") {
        log.GetComponent<Text>().text = "\n\n" + solver;
    }

    /// <summary>
    /// Group of orthogonally adjacent cells with the same stone type; type -1 means no stone has
    /// been assigned yet.
    /// </summary>
    public class Cluster {
        public int size;
        public int type                      = -1;
    }
    /// <summary>
    /// Flood fill that marks each visited cell with -100, overwriting the caller's grid. Neighbours
    /// are followed when they equal this cell's original value, so a start on an empty cell spreads
    /// over matching empty cells without forming a cluster. It returns [cluster count, average
    /// size, distinct types]; clusters of size 3 (type 0) and 1 (type 2) give [2, 2, 2].
    /// </summary>
    private float[] FindClusters(int[,] grid, int w, int h, int x, int y, List<Cluster> clusters, Cluster currentCluster) {
        int cell = grid[x, y];
        grid[x, y] = -100;

        // The first stone cell seen by a fresh Cluster sets its type, sets its size to 1 and
        // registers it in clusters.
        if (currentCluster.type == -1 && cell >= 0) {
            currentCluster.type = cell;
            currentCluster.size = 1;
            clusters.Add(currentCluster);
        } else if (cell >= 0 && cell == currentCluster.type) {
            currentCluster.size++;
        }

        if (y < h - 1 && grid[x, y + 1] == cell) {
            FindClusters(grid, w, h, x, y + 1, clusters, currentCluster);
        }

        if (x < w - 1 && grid[x + 1, y] == cell) {
            FindClusters(grid, w, h, x + 1, y, clusters, currentCluster);
        }

        if (y > 0 && grid[x, y - 1] == cell) {
            FindClusters(grid, w, h, x, y - 1, clusters, currentCluster);
        }

        if (x > 0 && grid[x - 1, y] == cell) {
            FindClusters(grid, w, h, x - 1, y, clusters, currentCluster);
        }

        // A call at (0, 0) sweeps for stone cells that no flood has reached and starts a new
        // Cluster at each one. The loop repeats until a full pass finds none.
        if (x == 0 && y == 0) {
            bool allMarked = false;
            while (!allMarked) {
                allMarked = true;
                for (int _x = 0; _x < w; _x++) {
                    for (int _y = 0; _y < h; _y++) {
                        if (grid[_x, _y] >= 0) {
                            allMarked = false;
                            FindClusters(grid, w, h, _x, _y, clusters, new Cluster());
                        }
                    }
                }
            }
        }

        float avgClusterSize = 0;
        clusters.ForEach(c => { avgClusterSize += c.size; });
        // Dividing by 1 when there are no clusters gives an average of 0.
        avgClusterSize /= clusters.Count > 0 ? clusters.Count : 1;

        List<int> types = new List<int>();
        clusters.ForEach(c => { if (!types.Contains(c.type)) types.Add(c.type); });

        return new[] { (float)clusters.Count, avgClusterSize, (float)types.Count };
    }
    /// <summary>
    /// Holds a candidate pick path with its fitness and lastEffectiveTurn; the constructor starts
    /// path as an empty list.
    /// </summary>
    public class Individual {
        public List<int[]> path;
        public float       fitness;
        public int         lastEffectiveTurn;
        public  Individual() {
            path = new List<int[]>();
        }
    }
    private delegate bool SolveByClusterization(float[] step, List<int[]> currentPath, bool sortAscending);
}
