/*
 * Models one board piece as plain data with its own events. Moving it by one cell runs a fixed
 * chain of checks against the board's special fields, which may kill it, teleport it between a
 * wormhole pair or change its type, each reported through an event. Positions are compared with
 * exact float equality, so coordinates are expected to be whole numbers. A per-piece history of
 * position, death state and type is written by SavePreviousPosition and read by UndoLastMove, so
 * moves can be stepped back or reset.
 */
using UnityEngine;
using static Eventz;
using System;

[System.Serializable]
public class GridAware {

  public Evnt OnMoved;
  public Evnt OnOffBoard;
  public Evnt OnDeathField;
  public Evnt OnBump;
  public Evnt OnHasNeighbor;
  public Evnt OnHasNoNeighbor;
  public Evnt OnChangedType;
  public Evnt OnBlackHole;
  public Evnt OnNextToBlackHole;
  public Evnt OnWormHole;
  public Evnt OnStillOnWormHole;
  public Evnt OnLandedOnMagneticField;

  public string id;

  public GridAware lastSource;
  public GridAware bumpSource;
  public GridAware blackHoleToMoveOn;
  public GridAware wormHoleToGoto;

  public float x;
  public float y;
  public float offBoardFactor;

  public int initialType;
  public int type;
  public int colorChangerType;

  public bool dead;
  public bool isPlayable;

  public bool isWall;
  public bool isOnDeathField;

  public bool isOffBoard;
  public bool isOffBoardLeft;
  public bool isOffBoardRight;
  public bool isOffBoardTop;
  public bool isOffBoardDown;

  public bool isDeathField;
  public bool bump;
  public bool swipingOverDeathField;   
  public bool isColorChanger;
  public bool isBlackHole;
  public bool isWormHole;

  public bool justLandedOnWormHole;

  public bool isMagneticField;

  private float distanceFromSource;

  public bool moved;
  public bool colorChangeUsed;
  public bool alreadyWentThroughWormHole;

  public bool pulledIntoBlackHole;

  public bool wentThroughWormHoleAgain;

  public bool wormholeUsed;

  private Vector2 initialPos;

  public Vector2[] previousPositions;

  private bool[] previousDeathStates;

  private int[] previousTypes;

  public int initialIndex;

  private int historyIndex;

  public Board board;

  /// <summary>
  /// Each piece starts as its own lastSource and gets a fresh random id; its starting position is
  /// kept for undo.
  /// </summary>
  public GridAware(float x, float y, Board board) {
    this.lastSource = this;
    this.id = System.Guid.NewGuid().ToString();
    this.x = x;
    this.y = y;
    this.board = board;
    this.historyIndex = 0;
    // History starts with 100 slots, and slot 0 is never written; SavePreviousPosition doubles
    // them when they are full.
    this.previousPositions = new Vector2[100];
    this.previousDeathStates = new bool[100];
    this.previousTypes = new int[100];
    this.initialPos = AsVector3(this);
    this.OnMoved = new Evnt();
    this.OnOffBoard = new Evnt();
    this.OnDeathField = new Evnt();
    this.OnBump = new Evnt();
    this.OnHasNeighbor = new Evnt();
    this.OnHasNoNeighbor = new Evnt();
    this.OnChangedType = new Evnt();
    this.OnBlackHole = new Evnt();
    this.OnNextToBlackHole = new Evnt();
    this.OnWormHole = new Evnt();
    this.OnStillOnWormHole = new Evnt();
    this.OnLandedOnMagneticField = new Evnt();
  }

  /// <summary>
  /// True when any live, non-wall piece is one cell away along a row or column, whatever its type.
  /// </summary>
  public bool HasNeighbor() {
    foreach (GridAware gridAware in board.pushers) {
      if(!gridAware.dead && !gridAware.isWall && AreNeighbors(this, gridAware)) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Emits exactly one of OnHasNeighbor or OnHasNoNeighbor per call; the neighbour must also be
  /// playable and of the same type.
  /// </summary>
  public bool HasPlayableNeighbor() {
    foreach (GridAware gridAware in board.pushers) {
      if(!gridAware.dead && gridAware.isPlayable && !gridAware.isWall && AreNeighbors(this, gridAware) && gridAware.type == this.type) {
        OnHasNeighbor.Emit();
        return true;
      }
    }
    OnHasNoNeighbor.Emit();
    return false;
  }

  /// <summary>
  /// The side comes from the first match in the order left, down, right, top, so a piece at (-1,
  /// -1) is marked only as off to the left; a piece still inside the board gets no side flag.
  /// </summary>
  public void Destroy(bool wasPlayed = false) {
    if(x < 0) {
      isOffBoardLeft = true;
    } else if(y < 0) {
      isOffBoardDown = true;
    } else if(x >= board.mine.config.width) {
      isOffBoardRight = true;
    } else if(y >= board.mine.config.height) {
      isOffBoardTop = true;
    }
    dead = true;
  }

  /// <summary>
  /// Each Go method steps one cell and runs Check, which decides what the step landed on.
  /// </summary>
  public void GoLeft(GridAware initialSource) {
    moved = true;
    x -= 1;
    Check();
  }

  public void GoRight(GridAware initialSource) {
    moved = true;
    x += 1;
    Check();
  }

  public void GoDown(GridAware initialSource) {
    moved = true;
    y -= 1;
    Check();
  }

  public void GoUp(GridAware initialSource) {
    moved = true;
    y += 1;
    Check();
  }

  public void Bump(GridAware source) {
    bump = true;
    bumpSource = source;
    OnBump.Emit();
  }

  public Vector3 AsVector3() {
    return new Vector3(x, y, 0);
  }

  /// <summary>
  /// Checks run in a fixed order and the first hit returns: leaving the board, then a death field,
  /// a black hole and a wormhole. OnMoved and the magnetic-field check follow only an ordinary
  /// landing.
  /// </summary>
  private void Check() {
    if(x < 0 || x >= board.mine.config.width || y < 0 || y >= board.mine.config.height) {
      isOffBoard = true;
      Destroy(false);
      OnOffBoard.Emit();
      return;
    }
    foreach (GridAware deathField in board.deathFields) {
      if(deathField.x == x && deathField.y == y) {
        isOnDeathField = true;
        Destroy(false);
        OnDeathField.Emit();
        return;
      }
    }
    foreach (GridAware blacHole in board.blackHoles) {
      if(blacHole.x == this.x && blacHole.y == this.y) {
        Destroy(false);
        OnBlackHole.Emit();
        return;        
      }
    }
    // A colour changer does not end the chain, so a piece can change type and still go through a
    // wormhole on the same cell.
    CheckIfOnColorChanger();
    // Wormholes act only when the board has exactly two; landing on either places the piece on the
    // other and records the one entered in wormHoleToGoto.
    if(board.wormholes.Count == 2) {
      if(Distance(this, board.wormholes[0]) == 0f) {
        this.x = board.wormholes[1].x;
        this.y = board.wormholes[1].y;
        wormHoleToGoto = board.wormholes[0];
        // This makes the next CheckIfStillOnWormHole call skip its teleport once.
        justLandedOnWormHole = true;
        OnWormHole.Emit();
        return;
      } else if(Distance(this, board.wormholes[1]) == 0f) {
        this.x = board.wormholes[0].x;
        this.y = board.wormholes[0].y;
        wormHoleToGoto = board.wormholes[1];
        justLandedOnWormHole = true;
        OnWormHole.Emit();
        return;
      }
    }
    OnMoved.Emit();
    CheckIfOnMagneticField();
  }

  /// <summary>
  /// Only a changer of a different type acts; landing on a changer of the piece's own type emits
  /// nothing and returns false.
  /// </summary>
  public bool CheckIfOnColorChanger() {
    foreach (GridAware colorChanger in this.board.colorChangers) {
      if(colorChanger.x == this.x && colorChanger.y == this.y && colorChanger.colorChangerType != this.type) {
        this.type = colorChanger.colorChangerType;
        colorChanger.colorChangeUsed = true;
        OnChangedType.Emit();
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Expects at least two wormholes, since it indexes the first two without checking the count.
  /// </summary>
  public bool CheckIfStillOnWormHole() {
    if(justLandedOnWormHole) {
      justLandedOnWormHole = false;
    } else {
      if(Distance(this, board.wormholes[0]) == 0f) {
        this.x = board.wormholes[1].x;
        this.y = board.wormholes[1].y;
        wormHoleToGoto = board.wormholes[0];
        OnStillOnWormHole.Emit();
        return true;
      } else if(Distance(this, board.wormholes[1]) == 0f) {
        this.x = board.wormholes[0].x;
        this.y = board.wormholes[0].y;
        wormHoleToGoto = board.wormholes[1];
        OnStillOnWormHole.Emit();
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// A piece standing on a magnetic field is not pulled. Otherwise a piece exactly one cell from a
  /// black hole along a row or column is killed and emits OnNextToBlackHole.
  /// </summary>
  public void CheckIfNextToBlackHole() {
    foreach (GridAware blackHole in board.blackHoles) {
      bool mf = false;
      foreach (GridAware magneticField in board.magneticFields) {
        if(this.x == magneticField.x && this.y == magneticField.y) {
          mf = true;
          break;
        }
      }
      if(mf) { 
        continue;
      }
      if(Distance(this, blackHole) == 1f) {
        if(this.y > blackHole.y) {
          blackHoleToMoveOn = blackHole;
        } else if(this.x > blackHole.x) {
          blackHoleToMoveOn = blackHole;
        } else if(this.y < blackHole.y) {
          blackHoleToMoveOn = blackHole;
        } else if(this.x < blackHole.x) {
          blackHoleToMoveOn = blackHole;
        } 
        Destroy(false);
        OnNextToBlackHole.Emit();
      }
    }
  }

  public bool CheckIfOnMagneticField() {
    foreach (GridAware magneticField in board.magneticFields) {
      if(this.x == magneticField.x && this.y == magneticField.y) {
        OnLandedOnMagneticField.Emit();
        return true;
      }
    }
    return false;
  }

  private bool IsNextToBlackHole() {
    foreach (GridAware blackHole in board.blackHoles) {
      if(Distance(this, blackHole) == 1f) {
        return true;
      }
    }
    return false;
  }

  public static float Distance(GridAware a, GridAware b) {
    return Vector2.Distance(AsVector2(a), AsVector2(b));
  }

  public static float Distance(GridAware a, float bx, float by) {
    return Vector2.Distance(AsVector2(a), new Vector2(bx, by));
  }

  /// <summary>
  /// Counts only row or column adjacency: (2, 3) and (2, 4) are neighbours, (2, 3) and (3, 4) are
  /// not.
  /// </summary>
  public static bool AreNeighbors(GridAware a, GridAware b) {
    if(a.x == b.x && Mathf.Abs(a.y - b.y) == 1) {
      return true;
    }
    if(a.y == b.y && Mathf.Abs(a.x - b.x) == 1) {
      return true;
    }
    return false;
  }

  public static Vector2 AsVector2(GridAware ga) {
    return new Vector2(ga.x, ga.y);
  }

  public static Vector2 AsVector3(GridAware ga) {
    return new Vector3(ga.x, ga.y, 0);
  }

  /// <summary>
  /// Type goes back with the position, so a colour change made before the restored step stays.
  /// </summary>
  public void UndoLastMove(bool reset) {
    // Without reset, the index steps back one before reading. After three saves, an undo restores
    // the entry from the second save, and undoing from one save returns to the starting position
    // and initialType; at zero it stays at zero.
    if(reset) {
      historyIndex = 0;
    } else if(historyIndex > 0) {
      historyIndex--;
    }
    if(historyIndex == 0) {
      x = initialPos.x;
      y = initialPos.y;
      dead = false;
      type = initialType;
    } else {
      x = previousPositions[historyIndex].x;
      y = previousPositions[historyIndex].y;
      dead = previousDeathStates[historyIndex];
      type = previousTypes[historyIndex];
    }
    // Off-board and death-field flags are cleared only when the restored state is alive.
    if(!dead) {
      isOnDeathField = false;
      isOffBoard = false;
      isOffBoardLeft = false;
      isOffBoardTop = false;
      isOffBoardRight = false;
      isOffBoardDown = false;
      justLandedOnWormHole = false;  
    }
  }

  /// <summary>
  /// The arrays grow by doubling: the hundredth save makes the index 100, equal to the length, so
  /// they become 200 long before the write.
  /// </summary>
  public void SavePreviousPosition() {
    historyIndex++;
    if(historyIndex == previousPositions.Length) {
      Array.Resize(ref previousPositions, historyIndex * 2);
      Array.Resize(ref previousDeathStates, historyIndex * 2);
      Array.Resize(ref previousTypes, historyIndex * 2);
    }
    previousPositions[historyIndex] = AsVector3(this);
    previousDeathStates[historyIndex] = dead;
    previousTypes[historyIndex] = type;
  }

  /// <summary>
  /// Returns the latest saved entry.
  /// </summary>
  public Vector3 PreviousPosition() {
    return previousPositions[historyIndex];
  }

}
