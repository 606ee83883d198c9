/*
 * Runs one level of a grid puzzle scene. On start it generates a board, or only computes
 * difficulty instead, and builds the board into the scene. It then drives each move through four
 * queues that are filled when the move starts and drained when its movement is prepared. Move
 * counts, win and loss flags and the undo guard live in static fields that Init resets, and a win
 * or loss is announced once every move in flight has finished. Restarting, going home, skipping
 * and advancing load scenes behind the loading screen, while tutorial levels are chained in place
 * without a reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Eventz;
using Vectrosity;

public class GameManager : MonoBehaviour {

  /// <summary>
  /// Single instance set in Awake; the static methods reach the inspector-assigned references and
  /// start coroutines through it.
  /// </summary>
  public static GameManager _;

  public static int streakModeLevel = 1;
  public static GridAware lastSource;
  public static Board currentBoard;

  /// <summary>
  /// These static values outlive scene reloads, so Init resets the per-level ones whenever a board
  /// starts; overallScore is reset only in Home.
  /// </summary>
  public static int score;
  public static int stars;
  public static bool gameRunning;
  public static bool won;
  public static bool lost;
  public static bool locked;
  public static bool undoInProgress;
  public static bool tutorialEndInProgress;
  public static bool calculateDifficulty;
  public static int movesCount;
  public static int overallScore;
  /// <summary>
  /// Counts moves started but not yet finished: MoveStarted adds one, MadeAMove removes one without
  /// going below zero, and the win or loss announcement waits until it is back at zero.
  /// </summary>
  public static int movesInProgress;

  public static bool tutorialMode;

  public GameObject boardManagerGO;
  public GameObject undoButton;
  public GameObject wonExplosionPrefab;
  public LoadingScreen loadingScreen;

  public BoardInstantiator bi;
  public BoardManager bm;
  public DifficultyCalculator difficultyCalculator;
  public TurnMaker tm;
  public CameraCtrl cameraCtrl;

  public TextMesh levelNumberText;
  public TextMesh movesCounterText;

  public GameObject explosionPrefab;

  public List<GameObject> tutorialContainer;

  private List<Board> boards;

  private static bool playOffBoardSound;

  public static void Log(string s) {
    print(s);
  }

  /// <summary>
  /// Runs on every scene load, so ignoreLoadingScreen returns to false here after the tutorial
  /// chain has set it.
  /// </summary>
  void Awake() {
    _ = this;
    loadingScreen.gameObject.SetActive(true);
    gameRunning = true;
    ignoreLoadingScreen = false;
    Application.targetFrameRate = 60;
  }

  /// <summary>
  /// Limits the win or loss announcement to one per result; Init and UndoLastMove clear it.
  /// </summary>
  private static bool wonLostEmitted = false;

  /// <summary>
  /// Each queue holds one list per started move. MoveStarted enqueues into all four together and
  /// PrepareMovement dequeues from all four together, so the lists stay matched to their move in
  /// first-in, first-out order.
  /// </summary>
  private Queue<List<GridAwareHolder>> toMove;
  private Queue<List<GridAwareHolder>> toShoot;
  private Queue<List<GridAwareHolder>> toMoveOnBlackHole;
  private Queue<List<GridAwareHolder>> toMoveOnWormHole;

  private static GameObject currentTutorialContainer;

  /// <summary>
  /// When true, a tutorial board appears without the loading-screen wait and fade.
  /// </summary>
  private static bool ignoreLoadingScreen;

  IEnumerator Start() {
    if(tutorialMode || Score.currentMine.config.tutorialNumber >= 0) {
      // The container index is tutorialNumber - 1, so tutorial numbers are 1-based here, and a
      // lower number takes the first; it is parked 100 units to the right until the board is
      // built into it.
      GameObject o = Instantiate(tutorialContainer[Math.Max(Score.currentMine.config.tutorialNumber - 1, 0)], Vector3.zero, Quaternion.identity);
      o.transform.parent = bm.transform;
      currentTutorialContainer = o;
      currentTutorialContainer.transform.position += Vector3.right * 100f;
    }
    // Init runs before the event subscriptions below; its board generation keeps going as a
    // coroutine.
    Init();
    AudioClips.AttachToEvents();
    OnMoveStarted.Observer += MoveStarted;
    OnPrepareMovement.Observer += PrepareMovement;
    OnMadeAMove.Observer += MadeAMove;
    OnOffBoard.Observer += PlayOffBoardSound;
    OnScreenSmash.Observer += PlayScreenSmashSound;
    OnTurnedOnMusic.Observer += AudioClips.PlaySong;
    OnTurnedOffMusic.Observer += AudioClips.StopSong;
    OnScored.Observer += Scored;
    OnSkipVideoFinished.Observer += SkipLevel;

    yield return new WaitForSeconds(1f); // wait for music to play
    OnLevelStarted.Emit();
  }

  public static BoardManager GetBM() {
    return _.bm;
  }

  public static TurnMaker GetTM() {
    return _.tm;
  }

  void Init() {
    movesCount = 0;
    won = false;
    lost = false;
    movesInProgress = 0;
    undoInProgress = false;
    wonLostEmitted = false;
    score = 0;
    stars = 0;
    playOffBoardSound = true;

    toMove = new Queue<List<GridAwareHolder>>();
    toShoot = new Queue<List<GridAwareHolder>>();
    toMoveOnBlackHole = new Queue<List<GridAwareHolder>>();
    toMoveOnWormHole = new Queue<List<GridAwareHolder>>();

    GetComponent<Swipe>().enabled = false;
    // Shifts the board root left by (width / 2 - 0.5) * 2.2 and down by (height / 2) * 2.2; for a
    // 5 by 6 board that is 4.4 left and 6.6 down.
    boardManagerGO.transform.position = new Vector3(
      boardManagerGO.transform.position.x - (Score.currentMine.config.width / 2f - 0.5f) * 2.2f, 
      boardManagerGO.transform.position.y - (Score.currentMine.config.height / 2f) * 2.2f, 
      boardManagerGO.transform.position.z
    );

    // In difficulty mode no board is instantiated and only the calculator coroutine runs.
    if(calculateDifficulty) {
      StartCoroutine(difficultyCalculator.CalculateDifficulty(Score.currentMine, tm));
    } else {
      StartCoroutine(bm.GenerateBoard(Score.currentMine, tm, (Board board) => {
        StartCoroutine(InstantiateBoard(board));
      }));
    }
  }

  IEnumerator InstantiateBoard(Board board) {

    currentBoard = board;
    // Tutorial boards are built into the parked container, which is then moved back the 100 units
    // that Start or NextTutorialLevel offset it by.
    if(tutorialMode || Score.currentMine.config.tutorialNumber >= 0) {
      if(!ignoreLoadingScreen) {
        yield return new WaitForSeconds(0.8f);
      }
      bi.InstantiateBoard(board, currentTutorialContainer.transform);
      movesCounterText.text = I18N.Get("TUTORIAL_LEVEL_TITLE");
      currentTutorialContainer.transform.position -= Vector3.right * 100f;
    } else {
      yield return new WaitForSeconds(1.5f);
      bi.InstantiateBoard(board, bm.transform);
      // The first entry of scores is shown as the target, for example "0/12"; with no scores the
      // target reads "???".
      if(currentBoard.mine.config.scores.Count > 0) {
        movesCounterText.text = "0/" + currentBoard.mine.config.scores[0];
      } else {
        movesCounterText.text = "0/???";
      }
    }
    AudioClips.PlaySong();
    // When tutorial levels are being chained, the loading screen is not used, so the faded-out
    // event is emitted directly after a short pause.
    if(ignoreLoadingScreen) {
      yield return new WaitForSeconds(0.1f);
      OnLoadingsScreenFadedOut.Emit();
      AudioClips.PlayStartLevelClip(0.2f);
    } else {
      loadingScreen.MoveOut(() => {
        OnLoadingsScreenFadedOut.Emit();
        AudioClips.PlayStartLevelClip(0.2f);
      });
    }
    // OnStartGame fires one second after this point, without waiting for the MoveOut callback.
    yield return new WaitForSeconds(1f);
    OnStartGame.Emit();
  }

  public void Restart() {
    StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex, 0f));
  }

  /// <summary>
  /// Loads scene index 0 once the loading screen has moved in.
  /// </summary>
  public static void Home() {
    OnQuitLevel.Emit();
    score = 0;
    stars = 0;
    overallScore = 0;
    _.loadingScreen.MoveIn(() => {
      _.StartCoroutine(LoadLevel(0, 0f));
    });
  }

  /// <summary>
  /// Unlocks the next level and saves progress, then continues exactly as NextLevel.
  /// </summary>
  public static void SkipLevel() {
    Score.currentMine.UnlockNext();
    Score.Save();
    NextLevel();
  }

  /// <summary>
  /// Advances the current mine first, then loads scene index 1 after 0.7 seconds once the loading
  /// screen is in.
  /// </summary>
  public static void NextLevel() {
    OnNextLevel.Emit();
    Score.currentMine.LoadNextMine();
    _.loadingScreen.MoveIn(() => {
      _.StartCoroutine(LoadLevel(1, 0.7f));
    });
  }

  /// <summary>
  /// Ignored while an earlier undo is still inside its 1.1 second window; reset is passed on to
  /// every piece, so each returns to its first state instead of stepping back one entry.
  /// </summary>
  public static void UndoLastMove(bool reset) {
    if(!undoInProgress) {
      undoInProgress = true;
      won = false;
      lost = false;
      wonLostEmitted = false;
      stars = 0;
      PrepareUndo();
      currentBoard.pushers.ForEach(ga => {
        ga.UndoLastMove(reset);
      });

      // The move counter restarts at zero even for a one-step undo.
      movesCount = 0;

      if(!tutorialMode && Score.currentMine.config.tutorialNumber < 0) {
        if(currentBoard.mine.config.scores.Count > 0) {
          _.movesCounterText.text = "0/" + currentBoard.mine.config.scores[0];
        }
      }
      // Replacing the queues discards the lists of any moves still pending.
      _.toMove = new Queue<List<GridAwareHolder>>();
      _.toShoot = new Queue<List<GridAwareHolder>>();
      _.toMoveOnBlackHole = new Queue<List<GridAwareHolder>>();
      _.toMoveOnWormHole = new Queue<List<GridAwareHolder>>();
      AudioClips.PlayDespawnLevelClip(0.09f);
      AudioClips.PlayStartLevelClip(0.725f);
      _.StartCoroutine(EndUndo());
    }
  }

  /// <summary>
  /// While undoInProgress is true, EmitWonDelayed and EmitLostDelayed skip their announcements, so
  /// an undo during their delays cancels the result.
  /// </summary>
  private static IEnumerator EndUndo() {
    yield return new WaitForSeconds(1.1f);
    undoInProgress = false;
  }

  /// <summary>
  /// The lists are queued before GridAwareHolder.PrepareMovement fills them; because they are
  /// reference types, the queued lists are the ones that get filled.
  /// </summary>
  static void MoveStarted() {
    List<GridAwareHolder> toMove = new List<GridAwareHolder>();
    List<GridAwareHolder> toShoot = new List<GridAwareHolder>();
    List<GridAwareHolder> toMoveOnBlackHole = new List<GridAwareHolder>();
    List<GridAwareHolder> toMoveOnWormHole = new List<GridAwareHolder>();
    _.toMove.Enqueue(toMove);
    _.toShoot.Enqueue(toShoot);
    _.toMoveOnBlackHole.Enqueue(toMoveOnBlackHole);
    _.toMoveOnWormHole.Enqueue(toMoveOnWormHole);
    GridAwareHolder.PrepareMovement(toMove, toShoot, toMoveOnBlackHole, toMoveOnWormHole);
    movesInProgress++;
    offBoardCount = 0;
  }

  /// <summary>
  /// Counts a scored move and, outside tutorials, shows it against the first target; 3 moves
  /// against 12 reads "3/12".
  /// </summary>
  static void Scored() {
    movesCount++;
    if(!tutorialMode && Score.currentMine.config.tutorialNumber < 0) {
      if(currentBoard.mine.config.scores.Count > 0) {
        _.movesCounterText.text = "" + movesCount + "/" + currentBoard.mine.config.scores[0];
      }
    }
  }

  /// <summary>
  /// The win or loss check runs before this move's pieces are moved. Plain and wormhole moves then
  /// run at once, and shooting and black-hole moves run as coroutines.
  /// </summary>
  static void PrepareMovement() {
    if(!won) {
      CheckIfWonOrLost();
    }
    // Dequeue throws on an empty queue, so every OnPrepareMovement needs an earlier OnMoveStarted.
    GridAwareHolder.Move(_.toMove.Dequeue());
    GridAwareHolder.MoveOnWormHole(_.toMoveOnWormHole.Dequeue());
    _.StartCoroutine(GridAwareHolder.Shoot(_.toShoot.Dequeue()));
    _.StartCoroutine(GridAwareHolder.MoveOnBlackHole(_.toMoveOnBlackHole.Dequeue()));
  }

  static void MadeAMove() {
    if(movesInProgress > 0) {
      movesInProgress--;
    }
    playOffBoardSound = true;
    // A result is announced only after the last move in flight finishes, and only once. In
    // tutorials a win goes straight to the next tutorial level instead of the score screen.
    if(won && !wonLostEmitted && movesInProgress == 0) {
      wonLostEmitted = true;
      if(tutorialMode) {
        tutorialEndInProgress = true;
        _.StartCoroutine(NextTutorialLevel());
      } else {
        OnPrepareWonAnimation.Emit();
        OnShowScoreScreen.Emit();
        _.StartCoroutine(EmitWonDelayed());
      }
    } else if(lost && !wonLostEmitted && movesInProgress == 0) {
      wonLostEmitted = true;
      OnPrepareLostAnimation.Emit();
      _.StartCoroutine(EmitLostDelayed());
    }
  }

  public static int offBoardCount;

  /// <summary>
  /// Clears the flag on the first off-board event of a move; MadeAMove sets it again.
  /// </summary>
  static void PlayOffBoardSound() {
    if(playOffBoardSound) {
      playOffBoardSound = false;
    }
  }

  /// <summary>
  /// Adds offBoardCount to the score; MoveStarted resets that count to zero for each move.
  /// </summary>
  static void PlayScreenSmashSound() {
    score += offBoardCount;
  }

  /// <summary>
  /// Skipped once won or lost is set, so only the first result counts. A win is recorded with the
  /// current movesCount and takes priority when both flags come back true.
  /// </summary>
  static void CheckIfWonOrLost() {
    if(!won && !lost) {
      Score.currentMine.CheckIfWonOrLost((bool isGameWon, bool isGameLost) => {
        if(isGameWon) {
          won = isGameWon;
          Debug.Log("won");
          Score.currentMine.Score(movesCount);
        } else if(isGameLost) {
          lost = isGameLost;
          Debug.Log("lost b/c no more moves left");
        }
      });
    }
  }

  /// <summary>
  /// Starts an asynchronous load by build index after the delay.
  /// </summary>
  static IEnumerator LoadLevel(int level, float delay) {
    yield return new WaitForSeconds(delay);
    SceneManager.LoadSceneAsync(level);
  }

  /// <summary>
  /// undoInProgress is checked only after the first 0.4 seconds. The explosion is placed at the
  /// origin at the board root's depth, and the camera kick happens only when screen shake is on in
  /// the saved settings.
  /// </summary>
  static IEnumerator EmitWonDelayed() {
    yield return new WaitForSeconds(0.4f);
    if(!undoInProgress) {
      Instantiate(_.wonExplosionPrefab, Util.V3Z(Vector3.zero, _.boardManagerGO.transform.position.z), Quaternion.identity);
      if(CloudKitStorage.savegame.settings.screenShake) {
        CameraCtrl.@_.Kick(Util.RandomDirection(), 0f, 0.2f, 4f);
      }
      AudioClips.PlayWonExplosionClip(0f);
      yield return new WaitForSeconds(0.4f);
      OnWon.Emit();
    }
  }

  /// <summary>
  /// After a 0.5 second delay, OnLost and then OnShowScoreScreen are emitted, unless an undo began
  /// meanwhile.
  /// </summary>
  static IEnumerator EmitLostDelayed() {
    yield return new WaitForSeconds(0.5f);
    if(!undoInProgress) {
      OnLost.Emit();
      yield return new WaitForSeconds(0f); // wait for deathfields to be gone
      OnShowScoreScreen.Emit();
    }
  }

  /// <summary>
  /// Chains tutorial levels inside the same scene; setting ignoreLoadingScreen lets the next board
  /// appear without the loading-screen wait.
  /// </summary>
  static IEnumerator NextTutorialLevel() {
    ignoreLoadingScreen = true;
    yield return new WaitForSeconds(0.2f);
    OnEndTutorialLevel.Emit();
    AudioClips.PlayDespawnLevelClip(0.09f);
    // More levels remain when the next index is inside the pack: with 3 levels, levelIndex 1
    // continues and levelIndex 2 finishes.
    if(Score.currentMine.levelIndex + 1 < Score.currentMine.pack.levels.Count) {
      Score.currentMine.LoadNextMine();
      yield return new WaitForSeconds(0.75f);
      tutorialEndInProgress = false;
      // The old container is shrunk to nothing and moved far away rather than destroyed.
      currentTutorialContainer.transform.localScale = Vector3.zero;
      currentTutorialContainer.transform.position = Vector3.right * 1000f;
      // Here the container is chosen by the new levelIndex directly, while Start uses
      // tutorialNumber - 1.
      GameObject o = Instantiate(_.tutorialContainer[Score.currentMine.levelIndex], Vector3.zero, Quaternion.identity);
      o.transform.parent = _.bm.transform;
      o.transform.position += Vector3.right * 100f;
      currentTutorialContainer = o;
      // Init regenerates the board for the newly loaded mine into the new container.
      _.Init();
    } else {
      AudioClips.PlayDespawnLevelClip(0.09f);
      yield return new WaitForSeconds(1f);
      OnTutorialFinished.Emit();
      tutorialEndInProgress = false;
      CloudKitStorage.Save();
    }
  }
}
