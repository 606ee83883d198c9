/*
 * Generates puzzle boards by trial and error inside a Unity coroutine. GenerateBoard builds a
 * layout of stones and special fields from the mine's config, gives the stones types, and writes
 * everything into the board's integer grids. Unless findSolutions is set, it then replays random
 * clicks through the TurnMaker and keeps a layout only after a run clears the board. A depth-first
 * search over click sequences of up to 30 clicks then records solutions of distinct lengths; once
 * minNumSolutions exist, they go into the config and the callback receives the board. A fixed
 * stone list with findSolutions off skips all of this and hands the board over at once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class BoardManager : MonoBehaviour
{
	/// <summary>
	/// Set to this instance in Start, so it stays null until Start has run.
	/// </summary>
	public static BoardManager _;

	/// <summary>
	/// MAX_TRIALS_PER_UNSOLVED_LAYOUT caps the random-click trials one layout gets.
	/// MAX_TRIALS_PER_SOLVED_LAYOUT is the counter value at which the loop drops a layout; the
	/// search sets counter to it directly when too few solutions turn up.
	/// </summary>
	static int MAX_TRIALS_PER_UNSOLVED_LAYOUT = 10000, MAX_TRIALS_PER_SOLVED_LAYOUT = 180000;

	/// <summary>
	/// Emptied at the start of each GenerateBoard call; the stones being generated are kept in
	/// board.layout.
	/// </summary>
	public List<GridAware> layout;
	/// <summary>
	/// Checked before every pass of the generation loop, so setting it ends generation at the next
	/// pass; it also suppresses the callback for a solved layout.
	/// </summary>
	public bool skipGenerating = false;

	/// <summary>
	/// Gates all Log output, including the periodic progress text during the search.
	/// </summary>
	public bool debug = false;

	/// <summary>
	/// Carries the TextMesh that Log writes to, and is deactivated once a board is handed over.
	/// </summary>
	public GameObject log;

	/// <summary>
	/// Generation-loop passes in the current GenerateBoard call, reset to 0 at its start; Log and
	/// the trials-per-second rate read it.
	/// </summary>
	public int trials = 0;

	/// <summary>
	/// levelExporter and autoPlay get the current board assigned on each pass, alongside the
	/// TurnMaker passed to GenerateBoard.
	/// </summary>
	public LevelExporter levelExporter;
	public AutoPlay autoPlay;
	public DifficultyCalculator difficultyCalculator;

	/// <summary>
	/// Real-time start of the current call, so trialsPerSecond counts passes per real second,
	/// including time spent yielded.
	/// </summary>
	float stopwatchStartTime;
	float trialsPerSecond;

	/// <summary>
	/// Distinct solution lengths found across every layout and every call on this instance.
	/// GenerateBoard never resets it, unlike scores, and it feeds only the debug log.
	/// </summary>
	List<int> allScoresFoundSoFar = new List<int>();

	void Start()
	{
		_ = this;
	}
	
	void StartStopWatch(){
		stopwatchStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Seconds since StartStopWatch; Time.realtimeSinceStartup ignores Unity's timeScale.
	/// </summary>
	float EndStopWatch()
	{
		return Time.realtimeSinceStartup - stopwatchStartTime;
	}

	/// <summary>
	/// Each pass of the outer loop is one trial. A new layout is built on the first pass and
	/// whenever the current one has used up its trials or failed; otherwise the same board is reset
	/// and tried again. It yields every 1000 passes, every 500000 search steps and after each new
	/// solution length, so it only advances while something iterates it, such as StartCoroutine.
	/// </summary>
	public IEnumerator GenerateBoard(Mine mine, TurnMaker turnMaker, Action<Board> cb, bool runInBackground = false)
	{	
		// Statistics for the debug log: scorableFails counts trials rejected for leftover stones,
		// and the initial* values track the average and minimum of the stones left after random
		// clicks.
		var initialAvgNumScorables = 0f;
		var initialMinNumScorables = 100000;
		
		var initialNumScorables = 0;
		var scorableFails = 0;
		var avgClickTrials = 0;
		var totalClickTrials = 0;
		var avgClicks = 0;
		var totalClicks = 0;
		// Marks the solvability phase when above 0 and triples the solved-layout limit when it
		// equals 2; each new layout sets it back to 0.
		var tooManyAliveCounter = 0;

		// counter and tooManyAliveFails are the per-layout trial counters that decide, at the top
		// of each pass, whether to build a new layout.
		var counter = 0;
		var tooManyAliveFails = 0;
		var colorChangersFails = 0;
		var maxColorChangersUsed = 0;
		var wormholeFails = 0;
		var found = 0;

		// Solution lengths and their click sequences for the current layout, kept in step:
		// clicks[i] is the sequence whose length was added as scores[i].
		var scores = new List<int>();
		var clicks = new List<List<MineConfig.GridPos>>();

		layout = new List<GridAware>();
		trials = 0;
		// The first pass replaces this board, because trials == 1 forces a rebuild.
		var board = new Board(mine);

		StartStopWatch();
		
		while(!skipGenerating)
		{
			trials++;

			// An int divided by a float gives a float rate; only Log reads it.
			trialsPerSecond = trials / EndStopWatch();

			if (trials % 1000 == 0)
			{
				// Hands a frame back to Unity every 1000 passes so the random-click phase does not
				// freeze the game.
				yield return null;
			}

			var clickTrials = 0;

			// Rebuild on the first pass, once counter reaches the solved-layout limit (tripled
			// when tooManyAliveCounter is 2), or once tooManyAliveFails reaches the
			// unsolved-layout limit, which the code also sets directly to force a rebuild.
			if (counter >= MAX_TRIALS_PER_SOLVED_LAYOUT * (tooManyAliveCounter == 2 ? 3 : 1) || tooManyAliveFails >= MAX_TRIALS_PER_UNSOLVED_LAYOUT || trials == 1)
			{
				// reset board

				board = new Board(mine);
				clicks = new List<List<MineConfig.GridPos>>();
				scores = new List<int>();
				counter = 0;
				tooManyAliveCounter = 0;
				tooManyAliveFails = 0;

				// Cells are visited column by column with float indices, which are compared
				// against the config positions. A death field, wall, black hole or wormhole ends
				// the handling of its cell. A color changer or magnetic field still lets a stone
				// be placed on top.
				for (float column_index=0; column_index < board.mine.config.width; column_index++) {
					
					for(float row_index=0; row_index < board.mine.config.height; row_index++) {
						bool deathFieldFound = false;
						foreach(var pos in board.mine.config.deathFieldPositions) {
							if(pos.x == column_index && pos.y == row_index) {
								deathFieldFound = true;

								// for the player
								var gaPlayer = new GridAware(column_index, row_index, board);
								gaPlayer.isDeathField = true;
								board.deathFields.Add(gaPlayer);
								// -------------

								break;
							}
						}

						if(deathFieldFound) continue;

						bool wallFound = false;
						foreach(var pos in board.mine.config.wallPositions) {
							if(pos.x == column_index && pos.y == row_index) {
								wallFound = true;

								// for the player
								var gaPlayer = new GridAware(column_index, row_index, board);
								gaPlayer.isWall = true;
								board.initialGridAwares.Add(gaPlayer);
								// -------------


								// for the board
								var ga = new GridAware(column_index, row_index, board);
								ga.initialIndex = board.initialGridAwares.Count - 1;
								ga.isWall = true;
								board.pushers.Add(ga);
								// -------------
								break;
							}
						}

						if(wallFound) continue;

						bool colorChangerFound = false;
						int idx_colorChanger = -1;

						foreach(var pos in board.mine.config.colorChangerPositions) {
							if(pos.x == column_index && pos.y == row_index) {
								colorChangerFound = true;
								// The changer's type is kept so that a random stone placed on this
								// cell starts with that type instead of -1.
								idx_colorChanger = pos.type;
								var ga = new GridAware(column_index, row_index, board);
								ga.isColorChanger = true;
								ga.colorChangerType = pos.type;
								board.colorChangers.Add(ga);
								break;
							}
						}
						
						bool blackHoleFound = false;
						foreach(var pos in board.mine.config.blackHolePositions) {
							if(pos.x == column_index && pos.y == row_index) {
								blackHoleFound = true;
								GridAware gaBlackHole = new GridAware(column_index, row_index, board);
								gaBlackHole.isBlackHole = true;
								board.blackHoles.Add(gaBlackHole);
								break;
							}
						}
						if(blackHoleFound) continue;

						bool wormhole_found = false;
						
						// Only the first two configured wormhole positions are placed; any others
						// are treated as ordinary cells.
						foreach(var pos in board.mine.config.wormHolePositions.ToList().Take(2)) {
							if(pos.x == column_index && pos.y == row_index) {
								wormhole_found = true;
								GridAware gaWormHole = new GridAware(column_index, row_index, board);
								gaWormHole.isWormHole = true;
								board.wormholes.Add(gaWormHole);
								break;
							}
						}
						if(wormhole_found) continue;

						foreach(var pos in board.mine.config.magneticFieldPositions)
						{
							if(pos.x == column_index && pos.y == row_index) {
								GridAware gaMagneticField = new GridAware(column_index, row_index, board);
								gaMagneticField.isMagneticField = true;
								board.magneticFields.Add(gaMagneticField);
								break;
							}
						}


						// Stones only go into the inner rectangle that keeps distanceFromBorder
						// cells free on each side; for example, width 8 with distance 1 allows
						// columns 1 to 6.
						if(
							column_index >= board.mine.config.distanceFromBorder &&
						   column_index < board.mine.config.width - board.mine.config.distanceFromBorder &&
						   row_index >= board.mine.config.distanceFromBorder &&
						   row_index < board.mine.config.height - board.mine.config.distanceFromBorder) {

							// A non-empty stone list fixes both the stones and their types;
							// otherwise each free inner cell gets a stone with probability
							// chanceOfPusher.
							if(board.mine.config.stones.Count > 0) {
								foreach(MineConfig.GridPos stone in board.mine.config.stones) {
									if(stone.x == column_index && stone.y == row_index) {

										// Without findSolutions the fixed stone also goes straight
										// into initialGridAwares, because the fixed-level branch
										// below hands the board over without the later copying
										// step.
										if(!board.mine.config.findSolutions) {
											var ga0 = new GridAware(column_index, row_index, board);
											ga0.isPlayable = true;
											ga0.type = stone.type;
											board.initialGridAwares.Add(ga0);
										}

										var ga = new GridAware(column_index, row_index, board);
										ga.isPlayable =  true;
										ga.type = stone.type;
										ga.initialType = ga.type;
										ga.SavePreviousPosition();
										board.layout.Add(ga);

										break;
									}
								}
							} else if(UnityEngine.Random.value < board.mine.config.chanceOfPusher) {
									var ga = new GridAware(column_index, row_index, board);
									ga.isPlayable = true;
									ga.type = colorChangerFound ? idx_colorChanger : -1;
									ga.initialType = ga.type;
									ga.SavePreviousPosition();
									board.layout.Add(ga);
							}
						}
					}

				}

				// Fixed stones without findSolutions are taken as they are: no typing, grid
				// filling or solving happens, and the loop ends here after the callback.
				if(board.mine.config.stones.Count > 0 && !board.mine.config.findSolutions) {
					turnMaker.board = board;
					levelExporter.board = board;
					autoPlay.board = board;
					
					Debug.Log("built fixed level");
					log.SetActive(false);
					cb(board);
					break;
				} else {
					// Each count is a share of all stones, truncated: 17 stones with chanceType0
					// 0.3 gives 5.1, so 5 stones of type 0. Pre-typed stones are included in the
					// total, but the counts are applied only to untyped stones.
					int chance_0 = (int) (board.layout.Count * board.mine.config.chanceType0);
					int chance_1 = (int) (board.layout.Count * board.mine.config.chanceType1);
					int chance_2 = (int) (board.layout.Count * board.mine.config.chanceType2);
					int chance_3 = (int) (board.layout.Count * board.mine.config.chanceType3);
					int chance_4 = (int) (board.layout.Count * board.mine.config.chanceType4);

					// Only stones still at -1 get types here, in shuffled order, so stones typed
					// from a color changer keep their type.
					var untyped_ones_shuffled = new List<GridAware>(Util.Shuffle(board.layout.Where(ga => ga.type == -1).ToList()));
					
					if(untyped_ones_shuffled.Count > 0) {
						if(board.mine.config.useConnectedForTyping) {
							
							if(chance_0 > 0) {
								Util.PickRandomConnected(untyped_ones_shuffled, chance_0).ForEach(ga => ga.type = 0);
							}

							if(chance_1 > 0) {
								Util.PickRandomConnected(untyped_ones_shuffled, chance_1).ForEach(ga => ga.type = 1);
							}

							if(chance_2 > 0) {
								Util.PickRandomConnected(untyped_ones_shuffled, chance_2).ForEach(ga => ga.type = 2);
							}

							if(chance_3 > 0) {
								Util.PickRandomConnected(untyped_ones_shuffled, chance_3).ForEach(ga => ga.type = 3);
							}

							if(chance_4 > 0) {
								Util.PickRandomConnected(untyped_ones_shuffled, chance_4).ForEach(ga => ga.type = 4);
							}
						} else {
							// The shuffled list is cut into consecutive slices, one per type; if
							// the counts add up to more than the untyped stones, the later slices
							// come out short or empty.
							if(chance_0 > 0) {
								untyped_ones_shuffled.Take(chance_0).ToList().ForEach(ga => ga.type = 0);
							}

							if(chance_1 > 0) {
								untyped_ones_shuffled.Skip(chance_0).Take(chance_1).ToList().ForEach(ga => ga.type = 1);
							}

							if(chance_2 > 0) {
								untyped_ones_shuffled.Skip(chance_0 + chance_1).Take(chance_2).ToList().ForEach(ga => ga.type = 2);
							}

							if(chance_3 > 0) {
								untyped_ones_shuffled.Skip(chance_0 + chance_1 + chance_2).Take(chance_3).ToList().ForEach(ga => ga.type = 3);
							}

							if(chance_4 > 0) {
								untyped_ones_shuffled.Skip(chance_0 + chance_1 + chance_2 + chance_3).Take(chance_4).ToList().ForEach(ga => ga.type = 4);	
							}
						}

						// Stones left at -1 copy the type of a random typed neighbor, or take 0 if
						// there is none. board.layout is queried afresh for each stone, so types
						// set earlier in this pass count as neighbors for later stones.
						untyped_ones_shuffled.Where(ga => ga.type == -1).ToList().ForEach(ga => {
							var neighbors = board.layout.Where(nb => nb.type != -1 && GridAware.AreNeighbors(ga, nb)).ToList();
							ga.type = neighbors.Count > 0 ? Util.PickRandom(neighbors).type : 0;
						});
					}

					// Any stone still at -1 rejects the layout: tooManyAliveFails is set to its
					// limit, so the next pass rebuilds.
					var untypedPushersLeft = false;

					// Each stone is copied twice, as walls are: the initialGridAwares entry is the
					// starting state, and the pushers entry records its index there through
					// initialIndex.
					board.layout.ForEach(layoutGA => {
						if(layoutGA.type == -1) untypedPushersLeft = true;

						var gaPlayer = new GridAware(layoutGA.x, layoutGA.y, board);
						gaPlayer.isPlayable = true;
						gaPlayer.type = layoutGA.type;
						board.initialGridAwares.Add(gaPlayer);

						var ga = new GridAware(layoutGA.x, layoutGA.y, board);
						ga.isPlayable = true;
						ga.initialIndex = board.initialGridAwares.Count - 1;
						ga.type = layoutGA.type;
						ga.SavePreviousPosition();
						ga.initialType = ga.type;
						board.pushers.Add(ga);

					});

					if(untypedPushersLeft) {
						
						tooManyAliveFails = MAX_TRIALS_PER_UNSOLVED_LAYOUT;

						if(debug) {
							Log(
								scorableFails,
								initialAvgNumScorables,
								initialMinNumScorables,
								avgClickTrials,
								avgClicks,
								found,
								scores,
								counter,
								tooManyAliveFails,
								board.colorChangers.Count,
								colorChangersFails,
								maxColorChangersUsed,
								wormholeFails,
								string.Empty
							);
						}
						continue;
					}

					// dotsGrid gets each stone's type at its cell, and the other grids get 1 on
					// each feature; later code treats a dotsGrid value of 0 or more as a remaining
					// stone.
					board.pushers.ForEach(ga => { if(!ga.isWall) board.dotsGrid[(int)ga.x, (int)ga.y] = ga.type; });
					board.deathFields.ForEach(ga => board.holesGrid[(int)ga.x, (int)ga.y] = 1);
					board.pushers.ForEach(ga => { if(ga.isWall) board.wallsGrid[(int)ga.x, (int)ga.y] = 1; });
					board.blackHoles.ForEach(ga => board.blackHolesGrid[(int)ga.x, (int)ga.y] = 1);
					board.magneticFields.ForEach(ga => board.magneticFieldsGrid[(int)ga.x, (int)ga.y] = 1);
					board.wormholes.ForEach(ga => board.wormholesGrid[(int)ga.x, (int)ga.y] = 1);
					board.colorChangers.ForEach(ga => board.colorChangersGrid[(int)ga.x, (int)ga.y] = 1);
				}
			} else {
				// The same layout gets another trial, with board.Reset called before the new
				// clicks.
				board.Reset();
			}
		
			turnMaker.board = board;
			levelExporter.board = board;
			autoPlay.board = board;

			// At most one counter advances per pass: counter while the solvability phase runs
			// below its limit, otherwise tooManyAliveFails. After a rebuild tooManyAliveFails is 0
			// and the last branch starts it at 1, so a layout gets up to
			// MAX_TRIALS_PER_UNSOLVED_LAYOUT passes before the test at the top rebuilds.
			var isEvaluatingSolvability = tooManyAliveCounter > 0;
			var canContinueEvaluatingSolvability = counter < MAX_TRIALS_PER_SOLVED_LAYOUT * (tooManyAliveCounter == 2 ? 3 : 1);
			
			var isEvaluatingScorableFails = tooManyAliveFails > 0;
			var canContinueEvaluatingScorableFails = tooManyAliveFails < MAX_TRIALS_PER_UNSOLVED_LAYOUT;

			if (isEvaluatingSolvability && canContinueEvaluatingSolvability)
			{
				counter++;
			}
			else if (isEvaluatingScorableFails && canContinueEvaluatingScorableFails)
			{
				tooManyAliveFails++;
			}
			else if (tooManyAliveFails == 0)
			{
				tooManyAliveFails++;
			}
			
			var clickCount = 0;
			var numScorables = 0;
			var colorChangerFailsThisLayout = 0;
			var unusedWormholeFails = 0;

			// Without findSolutions a layout must first pass a cheap filter. mountClicks random
			// cells are clicked, and the trial is rejected if any stone remains, a color changer
			// is unused or more than one wormhole is unused.
			if(!board.mine.config.findSolutions) {
				for (int trial = 0; trial < mine.config.mountClicks; trial++) {
					// A picked cell may hold no stone; such picks are skipped but still use up one
					// of the mountClicks.
					var coordinate = Util.PickRandomDot(board.dotsGrid);

					if(board.dotsGrid[coordinate[0], coordinate[1]] >= 0) {
						clickCount++;
						
						var clicked = turnMaker.PlayStoneWithoutBump(coordinate, board.dotsGrid, board.holesGrid, board.wallsGrid, board.blackHolesGrid, board.magneticFieldsGrid, board.wormholesGrid, board.colorChangersGrid, false);
						
						if(clicked > 0) {
							clickTrials++;
						}
					}
				}

				totalClicks += clickCount;

				// Integer averages per pass over the whole call, used only in the log.
				avgClicks = totalClicks / trials;

				totalClickTrials += clickTrials;
				avgClickTrials = totalClickTrials / trials;

				numScorables = 0;
				
				for(var column_index=0; column_index < board.mine.config.width; column_index++) {
					for(var row_index=0; row_index < board.mine.config.height; row_index++) {
						if(board.dotsGrid[column_index, row_index] >= 0) {
							numScorables++;
						}
					}
				}

				if(numScorables < initialMinNumScorables) {
					initialMinNumScorables = numScorables;
				}

				if(numScorables > 0) {
					scorableFails++;
					initialNumScorables += numScorables;
					initialAvgNumScorables = (float)initialNumScorables / scorableFails;
					
					if(debug && trials % 1000 == 0) {
						Log(
							scorableFails,
							initialAvgNumScorables,
							initialMinNumScorables,
							avgClickTrials,
							avgClicks,
							found,
							scores,
							counter,
							tooManyAliveFails,
							board.colorChangers.Count,
							colorChangersFails,
							maxColorChangersUsed,
							wormholeFails,
							string.Empty
						);
					}

					continue;
				}

				colorChangerFailsThisLayout = board.colorChangers.Where(ga => ga.colorChangeUsed).ToList().Count;
				
				if(colorChangerFailsThisLayout > maxColorChangersUsed) {
					maxColorChangersUsed = colorChangerFailsThisLayout;
				}

				// A layout with no color changers never fails here, since 0 used is not fewer than
				// 0.
				if(colorChangerFailsThisLayout < board.colorChangers.Count)
				{
					colorChangersFails++;

					if(board.colorChangers.Count > 0) {
						if(debug) {
							Log(
								scorableFails,
								initialAvgNumScorables,
								initialMinNumScorables,
								avgClickTrials,
								avgClicks,
								found,
								scores,
								counter,
								tooManyAliveFails,
								board.colorChangers.Count,
								colorChangersFails,
								maxColorChangersUsed,
								wormholeFails,
								string.Empty
							);
						}
						continue;
					}
				}

				unusedWormholeFails = board.wormholes.Count - board.wormholes.Where(ga => ga.wormholeUsed).ToList().Count;

				// One unused wormhole is tolerated here, although the search below requires every
				// wormhole to be used.
				if(unusedWormholeFails > 1) {
					wormholeFails++;

					if(debug) {
						Log(
							scorableFails,
							initialAvgNumScorables,
							initialMinNumScorables,
							avgClickTrials,
							avgClicks,
							found,
							scores,
							counter,
							tooManyAliveFails,
							board.colorChangers.Count,
							colorChangersFails,
							maxColorChangersUsed,
							wormholeFails,
							string.Empty
						);
					}
					continue;
				}
			}

			// Exhaustive depth-first search. paths[k] is the cell tried as click k, trial_index is
			// the current depth, and the board holds the result of clicks 0 to trial_index-1.
			// Cells are tried in column-major order starting at [0,0].
			var trial_index = 0;
			var MAX_NUM_PATHS = 30;
			var paths = new List<int[]>(MAX_NUM_PATHS);
			
			for(int i=0; i < MAX_NUM_PATHS; i++)
			{
				paths.Add(new int[2]);
			}

			board.Reset();
			double numTrials = 0;
			// maxTrials is the number of playable pushers raised to the power 30 and appears only
			// in log text; numTrials is a double so it can count past int range.
			double maxTrials = Math.Pow(board.pushers.Where(ga => ga.isPlayable).ToList().Count, (double)MAX_NUM_PATHS);
			var start = Time.realtimeSinceStartup;

			while(true)
			{
				var path = paths[trial_index];
				numTrials++;

				// The cast to int wraps once numTrials goes past int range, so the log and yield
				// cadence then becomes irregular. Without debug it only yields.
				if((int)numTrials % 500000 == 0 && debug) {
					var end = Time.realtimeSinceStartup;
					var diff = end - start;
					
					Log(
						scorableFails,
						initialAvgNumScorables,
						initialMinNumScorables,
						avgClickTrials,
						avgClicks,
						found,
						scores,
						counter,
						tooManyAliveFails,
						board.colorChangers.Count,
						colorChangersFails,
						maxColorChangersUsed,
						wormholeFails,
						"solving trials: " + string.Format("{0:N0}", numTrials) + "\ntrials per second: " + string.Format("{0:N0}", numTrials/diff)
					);

					yield return null;
				} else if((int)numTrials % 500000 == 0) {
					yield return null;
				}
				
				// A cell without a stone counts as a failed click without calling the TurnMaker; a
				// positive return means the click took effect.
				var hasClicked = board.dotsGrid[path[0], path[1]] >= 0 ? turnMaker.PlayStoneWithoutBump(path, board.dotsGrid, board.holesGrid, board.wallsGrid, board.blackHolesGrid, board.magneticFieldsGrid, board.wormholesGrid, board.colorChangersGrid, false) : -1;

				if(hasClicked > 0)
				{

					// After a working click the search goes one level deeper, up to 30 clicks.
					if (trial_index + 1 < MAX_NUM_PATHS)
					{
						trial_index++;
						continue;
					}

					// now we found a solution: have to figure out if all scorables and all colorChangers have been cleared in order for the found solutions to be valid ones
					numScorables = 0;
					
					for(var column_index=0; column_index < mine.config.width; column_index++) {
						for(var row_index=0; row_index < mine.config.height; row_index++) {
							if(board.dotsGrid[column_index, row_index] >= 0) {
								numScorables++;
							}
						}
					}


					// A sequence counts only if no stone is left, every color changer was used and
					// every wormhole was used.
					if(numScorables == 0) {

						colorChangerFailsThisLayout = board.colorChangers.Where(ga => ga.colorChangeUsed).ToList().Count;
						
						if(colorChangerFailsThisLayout == board.colorChangers.Count) {

							unusedWormholeFails = board.wormholes.Count - board.wormholes.Where(ga => ga.wormholeUsed).ToList().Count;
							if(unusedWormholeFails == 0) {

								found++;

								// The number of successful clicks, trial_index + 1 with this
								// one, serves as the solution length. Only one sequence is kept
								// per distinct length.
								if(!allScoresFoundSoFar.Contains(trial_index + 1)) {
									allScoresFoundSoFar.Add(trial_index + 1);
								}

								if(!scores.Contains(trial_index + 1)) {
									
									scores.Add(trial_index + 1);
									var clicksForThisSolution = new List<MineConfig.GridPos>();
									// Clicks 0 to trial_index make up the stored sequence.
									for(var i=0; i<=trial_index; i++) {
										var path_ = paths[i];
										clicksForThisSolution.Add(new MineConfig.GridPos(path_[0], path_[1]));
									}
									
									clicks.Add(clicksForThisSolution);

									if(debug) {
										Log(
											scorableFails,
											initialAvgNumScorables,
											initialMinNumScorables,
											avgClickTrials,
											avgClicks,
											found,
											scores,
											counter,
											tooManyAliveFails,
											board.colorChangers.Count,
											colorChangersFails,
											maxColorChangersUsed,
											wormholeFails,
											"solving trials: " + numTrials + "/" + maxTrials
										);
									}

									yield return null;

									// Stops the search once the configured number of distinct
									// solution lengths is reached; only then is the layout
									// accepted below.
									if(clicks.Count == mine.config.minNumSolutions) {
										break;
									}
								}
							}
						}
					}

					// The board goes back to before this click, which then counts as failed.
					board.Reset();
					for(int i = 0; i < trial_index; i++)
					{
						turnMaker.PlayStoneWithoutBump(paths[i], board.dotsGrid, board.holesGrid, board.wallsGrid, board.blackHolesGrid, board.magneticFieldsGrid, board.wormholesGrid, board.colorChangersGrid, false);
					}
					hasClicked = -1;
				}
				// Failed click: try the next cell for this slot, or backtrack if this slot has
				// reached the last cell.
				if(hasClicked <= 0)
				{
					if(CurrentPathCanBeIncremented(path, mine)) {
						IncrementPath(paths, trial_index, mine, board);
						continue;
					}

					// Finds the deepest earlier slot not yet on the grid's last cell; -1 means
					// every sequence has been tried, and the search ends.
					var last_path_to_be_incremented_index = LastPathThatCanBeIncremented(paths, trial_index, mine);

					if(last_path_to_be_incremented_index < 0) {
						break;
					}

					// Before backtracking, the board is checked as it stands after clicks 0 to
					// trial_index-1, so a solution found here has length trial_index rather than
					// trial_index + 1.
					numScorables = 0;
					
					for(var column_index=0; column_index < mine.config.width; column_index++) {
						for(var row_index=0; row_index < mine.config.height; row_index++) {
							if(board.dotsGrid[column_index, row_index] >= 0) {
								numScorables++;
							}
						}
					}

					if(numScorables == 0) {

						colorChangerFailsThisLayout = board.colorChangers.Where(ga => ga.colorChangeUsed).ToList().Count;
						
						if(colorChangerFailsThisLayout == board.colorChangers.Count) {

							unusedWormholeFails = board.wormholes.Count - board.wormholes.Where(ga => ga.wormholeUsed).ToList().Count;
							if(unusedWormholeFails == 0) {

								found++;

								if(!allScoresFoundSoFar.Contains(trial_index)) {
									allScoresFoundSoFar.Add(trial_index);
								}

								if(!scores.Contains(trial_index)) {
									
									scores.Add(trial_index);
									var clicksForThisSolution = new List<MineConfig.GridPos>();
									for(var i=0; i<trial_index; i++) {
										var path_ = paths[i];
										clicksForThisSolution.Add(new MineConfig.GridPos(path_[0], path_[1]));
									}
									
									clicks.Add(clicksForThisSolution);

									if(debug) {
										Log(
											scorableFails,
											initialAvgNumScorables,
											initialMinNumScorables,
											avgClickTrials,
											avgClicks,
											found,
											scores,
											counter,
											tooManyAliveFails,
											board.colorChangers.Count,
											colorChangersFails,
											maxColorChangersUsed,
											wormholeFails,
											"solving trials: " + numTrials + "/" + maxTrials
										);
									}

									yield return null;

									if(clicks.Count == mine.config.minNumSolutions) {
										break;
									}
								}
							}
						}
					}

					// Backtrack: advance the chosen slot, clear every deeper slot to [0,0], then
					// rebuild the board by resetting it and replaying the clicks before the new
					// depth.
					IncrementPath(paths, last_path_to_be_incremented_index, mine, board);

					for(int i = last_path_to_be_incremented_index + 1; i < MAX_NUM_PATHS; i++)
					{
						paths[i] = new int[2];
					}

					trial_index = last_path_to_be_incremented_index;

					board.Reset();
					
					for(int i = 0; i < trial_index; i++)
					{
						var path_ = paths[i];
						turnMaker.PlayStoneWithoutBump(path_, board.dotsGrid, board.holesGrid, board.wallsGrid, board.blackHolesGrid, board.magneticFieldsGrid, board.wormholesGrid, board.colorChangersGrid, false);
					}
				}
			}

			// With any other number of solutions, counter is set to the solved-layout limit; while
			// tooManyAliveCounter is 0 the limit is multiplied by 1, so the next pass rebuilds.
			if(clicks.Count != mine.config.minNumSolutions) {
				counter = MAX_TRIALS_PER_SOLVED_LAYOUT;
			} else {
				// scores ends up sorted ascending while solution1 to solution3 keep discovery
				// order, so they need not line up: lengths found as 9 then 7 give scores 7, 9 and
				// a solution1 of 9 clicks.
				board.mine.config.scores = scores;
				if(clicks.Count >= 1) board.mine.config.solution1 = clicks[0];
				if(clicks.Count >= 2) board.mine.config.solution2 = clicks[1];
				if(clicks.Count >= 3) board.mine.config.solution3 = clicks[2];
				board.mine.config.scores = board.mine.config.scores.OrderBy((score) => score).ToList();

				Debug.Log("trials: " + trials);

				// If skipGenerating was set during the search, the callback is skipped, but the
				// loop still ends here.
				if(!skipGenerating) cb(board);

				log.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Returns true unless the position is the last cell in column-major order: with width 4 and
	/// height 5, only [3,4] returns false, while [2,4] passes through the column test.
	/// </summary>
	bool CurrentPathCanBeIncremented(int[] pusher, Mine mine) {
		if(pusher[1] + 1 < mine.config.height) {
			return true;
		} else if(pusher[0] + 1 < mine.config.width) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves slot turn to the next cell, down the column first and then to row 0 of the next
	/// column; with height 5, [1,4] becomes [2,0]. It keeps stepping by recursion while
	/// IsPlaceholderField is false and a further step exists. Callers check
	/// CurrentPathCanBeIncremented first, which keeps the column within width.
	/// </summary>
	void IncrementPath(List<int[]> paths, int turn, Mine mine, Board board) {
		if(paths[turn][1] + 1 < mine.config.height) {
			paths[turn][1] += 1;
		} else {
			paths[turn][0] += 1;
			paths[turn][1] = 0;
		}

		if(!board.IsPlaceholderField(paths[turn][0], paths[turn][1]) && CurrentPathCanBeIncremented(paths[turn], mine)) {
			IncrementPath(paths, turn, mine, board);
		}
	}

	/// <summary>
	/// Scans the slots below currentTurn from deepest to shallowest and returns the first one not
	/// on the last cell; its test matches CurrentPathCanBeIncremented.
	/// </summary>
	int LastPathThatCanBeIncremented(List<int[]> paths, int currentTurn, Mine mine) {
		for(var i=currentTurn - 1; i>=0; i--) {
			
			if	(
				paths[i][0] + 1 < mine.config.width ||
				paths[i][1] + 1 < mine.config.height
				) {
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// When debug is set, rebuilds the whole TextMesh text on each call and also reads trials,
	/// trialsPerSecond and allScoresFoundSoFar directly. {0:N0} adds thousands separators, and the
	/// unused color changer figure is numColorChangers minus maxColorChangersUsed.
	/// </summary>
	void Log(int scorableFails, float initialScorables, int minAlive, int avgClicks, int clickTrials, int solutionCounter, List<int> scores, int trialsPerSolvedLayout, int trialsPerLayout, int numColorChangers, int colorChangersFails, int maxColorChangersUsed, int unsedWormholeFails, string solver = "")
	{
		if(debug) log.GetComponent<TextMesh>().text = "trials: " + string.Format("{0:N0}", trials) + "\ntrials per second: " + string.Format("{0:N0}", trialsPerSecond) +
				"\navgClicks: " + avgClicks + "\navgClickTrials: " + clickTrials +  "\n\ntoo many alive(" + scorableFails + "): avg " + initialScorables + " min " + minAlive + "\nunused color changers(" + colorChangersFails + "): min unused " + (numColorChangers - maxColorChangersUsed) + "/" + (numColorChangers) + "\nunused wormholes(" + unsedWormholeFails + ")" + "\n\ntrialsPerLayout: " + string.Format("{0:N0}", trialsPerLayout) + "\ntrialsPerSolvedLayout: " + string.Format("{0:N0}", trialsPerSolvedLayout) + "\n\ncurrent solutions: " + string.Join(", ", scores.Select((s) => "" + s).ToArray()) + "\nhow many solutions so far: " + solutionCounter + "\nall solutions found so far: " + string.Join(", ", allScoresFoundSoFar.Select((s) => "" + s).ToArray()) + "\n\n" + solver;
	}
}
