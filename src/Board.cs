/*
 * Holds one level's grid state: per-cell int arrays of width by height indexed [x, y], plus lists
 * of the level's pieces. The Mine constructor sizes the arrays from mine.config, setting dotsGrid
 * and emptyGrid to -1 in every cell and the rest to 0. Reset rebuilds dotsGrid from emptyGrid and
 * the pushers. DeepCopy makes a board that shares everything except its own dotsGrid.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Board {

	public List<GridAware> initialGridAwares;
	public List<GridAware> pushers;
	public List<GridAware> deathFields;
	public List<GridAware> layout;
	public List<GridAware> colorChangers;
	public List<GridAware> blackHoles;
	public List<GridAware> wormholes;
	public List<GridAware> magneticFields;

	public Mine mine;

	public List<List<GridAware>> solutions;

	public int nInitialPushers;

	public List<GridAwareHolder> gridAwareHolders;
	
	public int[,] emptyGrid; // board size
	public int[,] dotsGrid; // board size
	public int[,] holesGrid; // fixed
	public int[,] wallsGrid; // fixed
	public int[,] blackHolesGrid; // fixed
	public int[,] magneticFieldsGrid; // fixed
	public int[,] wormholesGrid; // fixed
	public int[,] colorChangersGrid; // fixed
	public int[,] placeholdersGrid; // fixed On 1, doesn't need to be reset, is not saved on snapshot

	public Board(Mine mine){
		layout = new List<GridAware> ();

		colorChangers = new List<GridAware> ();
		blackHoles = new List<GridAware> ();
		wormholes = new List<GridAware> ();
		magneticFields = new List<GridAware> ();
		initialGridAwares = new List<GridAware> ();
		pushers = new List<GridAware> ();
		deathFields = new List<GridAware> ();

		solutions = new List<List<GridAware>> ();

		this.mine = mine;

		emptyGrid = new int[mine.config.width, mine.config.height];
		dotsGrid = new int[mine.config.width, mine.config.height];
		holesGrid = new int[mine.config.width, mine.config.height];
		wallsGrid = new int[mine.config.width, mine.config.height];
		blackHolesGrid = new int[mine.config.width, mine.config.height];
		magneticFieldsGrid = new int[mine.config.width, mine.config.height];
		wormholesGrid = new int[mine.config.width, mine.config.height];
		colorChangersGrid = new int[mine.config.width, mine.config.height];
		placeholdersGrid = new int[mine.config.width, mine.config.height];

		for (int x=0; x < mine.config.width; x++){
			for(int y=0; y < mine.config.height; y++){

				emptyGrid[x,y] = -1;
				dotsGrid[x,y] = -1;
				holesGrid[x,y] = 0;
				wallsGrid[x,y] = 0;
				blackHolesGrid[x,y] = 0;
				magneticFieldsGrid[x,y] = 0;
				wormholesGrid[x,y] = 0;
				colorChangersGrid[x,y] = 0;
				placeholdersGrid[x,y] = 0;
			}
		}
	}

	/// <summary>
	/// Makes only solutions and pushers; DeepCopy fills in the rest.
	/// </summary>
	public Board(bool noop){
		solutions = new List<List<GridAware>> ();
		pushers = new List<GridAware> ();
	}

	public void Reset(){
		dotsGrid = (int[,]) emptyGrid.Clone ();

		// Walls are skipped; every other pusher writes its type into its cell and marks that cell
		// as a placeholder. Coordinates are cast to int, which drops any fraction.
		pushers.ForEach (ga => { if(!ga.isWall){ dotsGrid[(int)ga.x, (int)ga.y] = ga.type; placeholdersGrid[(int)ga.x, (int)ga.y] = 1; } });
		colorChangers.ForEach (ga => {ga.colorChangeUsed = false;});
		wormholes.ForEach (ga => {ga.wormholeUsed = false;});
	}

	/// <summary>
	/// Only dotsGrid is cloned. The lists and the other grids are the same objects as this board's,
	/// so changing them in the copy changes both. The copy gets no emptyGrid, placeholdersGrid or
	/// gridAwareHolders, so Reset and IsPlaceholderField need a board built from a Mine.
	/// </summary>
	public Board DeepCopy() {
		Board b = new Board (true);
		b.layout = layout;
		b.colorChangers = colorChangers;
		b.blackHoles = blackHoles;
		b.wormholes = wormholes;
		b.magneticFields = magneticFields;
		b.initialGridAwares = initialGridAwares;
		b.pushers = pushers;
		b.deathFields = deathFields;

		b.mine = mine;
		b.nInitialPushers = nInitialPushers;
		b.dotsGrid = (int[,])dotsGrid.Clone ();
		b.holesGrid = holesGrid;
		b.wallsGrid = wallsGrid;
		b.blackHolesGrid = blackHolesGrid;
		b.magneticFieldsGrid = magneticFieldsGrid;
		b.wormholesGrid = wormholesGrid;
		b.colorChangersGrid = colorChangersGrid;
		
		return b;
	}

	/// <summary>
	/// x and y must lie inside the board, or the array access throws.
	/// </summary>
	public bool IsPlaceholderField (int x, int y){
		return placeholdersGrid [x, y] == 1;
	}
}
