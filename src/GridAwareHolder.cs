/*
 * Drives the on-screen piece for one board cell from its logical GridAware model. Awake builds the
 * GridAware from the local position and inspector flags and subscribes to its events. Each handler
 * either animates at once or adds this holder to one of four static lists that the static Move,
 * MoveOnWormHole, Shoot and MoveOnBlackHole later play back in batches. PrepareMovement must
 * assign those lists before any GridAware event fires, or the handlers' Add calls throw on a null
 * list. The flags moved, changedType and onMagneticField pass state between event handlers and
 * running tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class GridAwareHolder : MonoBehaviour
{
	/// <summary>
	/// Logical cell model; all later target positions come from ga.x and ga.y through GaPos, not
	/// from the x and y fields.
	/// </summary>
	public GridAware ga;
	public float x, y;
	public float blastDuration;
	/// <summary>
	/// These inspector flags are copied into ga once in Awake, so changing them afterwards does not
	/// affect ga.
	/// </summary>
	public bool dead;
	public bool isPlayable;
	public bool isWall;
	public bool isBlackHole;
	public bool isWormHole;
	public bool isMagneticField;
	
	public GameObject preShootExplosionPrefab;
	public GameObject explosionAfterPuffPrefab;
	public GameObject colorChangeExplosionPrefab;
	public GameObject blackHoleImplosionPrefab;
	
	public Renderer rndr;
	public Renderer cbRndr;
	public Trail trail;
	public StoneColor stoneColor;
	
	/// <summary>
	/// Captured in Start; every relative scale tween below is sized as a fraction of it.
	/// </summary>
	Vector3 baseScale;
	Vector3 previousPosition;
	
	/// <summary>
	/// Set one frame after OnChangedType by ChangeType; _Move reads it only after waiting
	/// Bullet.DURATION and then picks the colour-change path.
	/// </summary>
	bool changedType;
	/// <summary>
	/// True from the start of a move animation until its tween reaches the callback that clears it;
	/// Blast skips pieces while it is set.
	/// </summary>
	bool moved;
	/// <summary>
	/// Keeps MagneticWobble re-arming itself; undo clears it, which ends the loop at the next
	/// cycle.
	/// </summary>
	bool onMagneticField;
	
	static List<GridAwareHolder> toMove, toShoot, toMoveOnBlackHole, toMoveOnWormHole;
	
	Sequence pulsingSequence;
	
	void Awake()
	{
		x = transform.localPosition.x;
		y = transform.localPosition.y;
		ga = new GridAware(x, y, GameManager.currentBoard);
		ga.isPlayable = isPlayable;
		ga.dead = dead;
		ga.isWall = isWall;
		ga.isBlackHole = isBlackHole;
		ga.isWormHole = isWormHole;
		ga.isMagneticField = isMagneticField;
		
		// Moving only queues the piece; the animation starts when Move is called with this list.
		ga.OnMoved.Observer += () => {toMove.Add(this);};
		ga.OnOffBoard.Observer += () => {StartCoroutine(MoveUp());};
		ga.OnDeathField.Observer += () => {StartCoroutine(MoveUp());};
		ga.OnBump.Observer += () => {StartCoroutine(Bump());};
		ga.OnChangedType.Observer += () => {StartCoroutine(ChangeType());};
		ga.OnBlackHole.Observer += () => {StartCoroutine(MoveUp());};
		ga.OnNextToBlackHole.Observer += () => {MovedNextToBlackHole();};
		ga.OnWormHole.Observer += () => {toMoveOnWormHole.Add(this);};
		ga.OnStillOnWormHole.Observer += () => {toMoveOnWormHole.Add(this);};
		ga.OnLandedOnMagneticField.Observer += () => {
			onMagneticField = true;
		};
		
		// Every holder reacts to a blast; only playable ones also pulse on loss and reset on undo.
		Eventz.OnBlast.Observer += () => {StartCoroutine(Blast());};
		
		
		if (isPlayable)
		{
			Eventz.OnPrepareLostAnimation.Observer += () => {StartCoroutine(PulseIfDead());};
			Eventz.OnPrepareUndo += () => {
			
				pulsingSequence.Kill();
				onMagneticField = false;
			
			};
		}
	}
	
	void Start()
	{
		baseScale = transform.localScale;
		
		if (isPlayable)
		{
			// MagneticWobble does nothing unless onMagneticField is already true when it is
			// called.
			if (ga.CheckIfOnMagneticField())
			{
				MagneticWobble();
			}
		}
	}
	
	/// <summary>
	/// Starts every queued piece's animation in the same frame, in list order.
	/// </summary>
	public static void Move(List<GridAwareHolder> toMove)
	{
		foreach (GridAwareHolder gah in toMove)
			gah.StartCoroutine(gah._Move());
	}
	
	IEnumerator _Move()
	{
		// The target is read before the wait, so it is ga's position when the move was queued.
		Vector3 newPos = GaPos();
		moved = true;
		trail.MakeTrail();
		yield return new WaitForSeconds(Bullet.DURATION);
		if (changedType)
		{
			// Blendable tweens add up: the piece shrinks by 0.55 of base in 0.05 s while sliding
			// for 0.15 s.
			DOTween.Sequence()
				.Append(transform.DOLocalMove(newPos, 0.15f).SetEase(Ease.OutSine))
				.AppendCallback(() => { moved = false; })
				.Insert(0f, transform.DOBlendableScaleBy(baseScale * -0.55f, 0.05f));
			yield return new WaitForSeconds(0.25f);
			changedType = false;
			// Starting from 0.45 of base, +1.0 gives 1.45, then −0.45 returns exactly to base.
			DOTween.Sequence()
				.Append(transform.DOBlendableScaleBy(baseScale * 0.55f + baseScale * 0.45f, 0.3f).SetEase(Ease.OutSine))
				.Append(transform.DOBlendableScaleBy(baseScale * -0.45f, 0.3f).SetEase(Ease.InSine))
				.AppendCallback(() => { trail.StopNow();});
			yield return new WaitForSeconds(0.45f);
			
			// The colour-change burst and sound play only while the game is neither won nor lost.
			if (!GameManager.won && !GameManager.lost)
			{
				GameObject clone = (GameObject)Instantiate(colorChangeExplosionPrefab, transform.position, Quaternion.identity);
				clone.GetComponent<MatchBallColor>().Match(stoneColor.colors[StoneColorPicker.types[ga.type]]);
				AudioClips.PlayColorChangeClip();
			}
			yield return new WaitForSeconds(0.05f);
			
			stoneColor.TweenType(ga.type);
		}
		else
		{
			// Shrinks to 0.45 of base during the slide, then +0.55 brings it back to base before
			// the wobble restarts.
			DOTween.Sequence()
				.Append(transform.DOLocalMove(newPos, 0.15f).SetEase(Ease.OutSine))
				.AppendCallback(() => { moved = false; })
				.Append(transform.DOBlendableScaleBy(baseScale * 0.55f, 0.2f).SetEase(Ease.OutSine))
				.AppendCallback(() => {
					trail.StopNow();
					if (onMagneticField) { MagneticWobble(); }
				})
				.Insert(0f, transform.DOBlendableScaleBy(baseScale * -0.55f, 0.05f));
		}
	}
	
	/// <summary>
	/// Shared by off-board, death-field and black-hole events: counts the piece as gone, queues it
	/// for the static Shoot, then after the bullet time slides it to ga's coordinates at z 0.3 at
	/// 45% scale.
	/// </summary>
	IEnumerator MoveUp()
	{
		moved = true;
		GameManager.offBoardCount ++;
		toShoot.Add(this);
		yield return new WaitForSeconds(Bullet.DURATION);
		Eventz.OnOffBoard.Emit();
		trail.MakeTrail();
		Vector3 offBoardPos = new Vector3(ga.x, ga.y, 0.3f);
		transform.DOScale(baseScale * 0.45f, 0.05f);
		DOTween.Sequence()
			.Append(transform.DOLocalMove(offBoardPos, 0.15f).SetEase(Ease.OutSine))
			.AppendCallback(() => {
				trail.StopNow();
				moved = false;
			});
	}
	
	/// <summary>
	/// Bookkeeping only; the animation runs when the static MoveOnBlackHole reaches this piece.
	/// </summary>
	void MovedNextToBlackHole()
	{
		moved = true;
		GameManager.offBoardCount ++;
		toMoveOnBlackHole.Add(this);
	}
	
	void MoveToBlackHole(float delay)
	{
		StartCoroutine(_MoveToBlackHole(delay));
	}
	
	/// <summary>
	/// Shakes in place for the staggered delay, slides to the black hole's cell, then implodes at
	/// once with no after-puff prefab.
	/// </summary>
	IEnumerator _MoveToBlackHole(float delay)
	{
		transform.DOShakePosition(delay, new Vector3(0.1f, 0.1f), 30, 45, false, true);
		yield return new WaitForSeconds(delay);
		Eventz.OnOffBoard.Emit();
		trail.MakeTrail();
		Vector3 offBoardPos = new Vector3(ga.blackHoleToMoveOn.x, ga.blackHoleToMoveOn.y, 0.3f);
		transform.DOScale(baseScale * 0.45f, 0.05f);
		DOTween.Sequence()
			.Append(transform.DOLocalMove(offBoardPos, 0.15f).SetEase(Ease.OutSine))
			.AppendCallback(() => {
				trail.StopNow();
				moved = false;
			});
		StartCoroutine(_Shoot(0f, blackHoleImplosionPrefab));
	}
	
	public static void MoveOnWormHole(List<GridAwareHolder> toMove)
	{
		foreach (GridAwareHolder gah in toMove)
			gah.StartCoroutine(gah._MovedOnWormHole());
	}
	
	/// <summary>
	/// Slides to ga.wormHoleToGoto, shrinks to nothing (0.55 + 0.45 of base), jumps instantly to
	/// GaPos, then regrows by one base with an OutBack overshoot.
	/// </summary>
	IEnumerator _MovedOnWormHole()
	{
		moved = true;
		Vector2 newPos = GridAware.AsVector2(ga.wormHoleToGoto);
		trail.MakeTrail();
		yield return new WaitForSeconds(Bullet.DURATION);
		
		DOTween.Sequence()
			.Append(transform.DOLocalMove(newPos, 0.15f).SetEase(Ease.OutSine))
			.AppendCallback(() => {
				trail.StopNow();
			})
			.Append(transform.DOBlendableScaleBy(baseScale * -0.45f, 0.05f).SetEase(Ease.OutSine))
			.Append(transform.DOLocalMove(GaPos(), 0f))
			.AppendCallback(() => { moved = false; })
			.Append(transform.DOBlendableScaleBy(baseScale, 0.1f).SetEase(Ease.OutBack, 4f))
			.Insert(0f, transform.DOBlendableScaleBy(baseScale * -0.55f, 0.05f));
	}
	
	void Shoot(float delay)
	{
		StartCoroutine(_Shoot(delay, preShootExplosionPrefab, explosionAfterPuffPrefab));
	}
	
	/// <summary>
	/// The delay counts twice: the explosion prefabs appear at 2·delay + 0.2 s, e.g. delay 0.2
	/// gives 0.6 s. The piece ends hidden, with renderers disabled, but at baseScale.
	/// </summary>
	IEnumerator _Shoot(float delay, GameObject explosionPrefab, GameObject explosionAfterPuffPrefab = null)
	{
		yield return new WaitForSeconds(delay);
		
		transform.DOScale(baseScale * 1.5f, 0.15f + delay).SetEase(Ease.InSine);
		rndr.material.DOColor(Color.white, "_TheColor", 0.15f + delay).SetEase(Ease.InSine);
		
		yield return new WaitForSeconds(0.15f + delay);
		
		transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InQuad);
		
		yield return new WaitForSeconds(0.05f);
		
		if (explosionPrefab)
			Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		
		if (explosionAfterPuffPrefab)
			Instantiate(explosionAfterPuffPrefab, transform.position, Quaternion.identity);
		
		yield return new WaitForSeconds(0.15f);
		
		if (rndr)
			rndr.enabled = false;
		if (cbRndr)
			cbRndr.enabled = false;
		transform.localScale = baseScale;
	}
	
	/// <summary>
	/// Must run before the GridAware events that add to these lists.
	/// </summary>
	public static void PrepareMovement(List<GridAwareHolder> toMove, List<GridAwareHolder> toShoot,
		List<GridAwareHolder> toMoveOnBlackHole, List<GridAwareHolder> toMoveOnWormHole)
	{
		GridAwareHolder.toMove = toMove;
		GridAwareHolder.toShoot = toShoot;
		GridAwareHolder.toMoveOnBlackHole = toMoveOnBlackHole;
		GridAwareHolder.toMoveOnWormHole = toMoveOnWormHole;
	}
	
	/// <summary>
	/// Staggers pieces by 0.05 s starting at 0.2, after an initial 0.1 s wait. With delay 0.2, the
	/// sound plays at 0.65 s and the shake at 0.68 s, just after the 0.6 s explosion.
	/// </summary>
	public static IEnumerator Shoot(List<GridAwareHolder> toShoot)
	{
		yield return new WaitForSeconds(0.1f);
		
		float delay = 0.15f;
		foreach (GridAwareHolder gah in toShoot)
		{
			delay += 0.05f;
			gah.Shoot(delay);
			AudioClips.PlayExplosionClip(delay * 2f + 0.25f);
			if (CloudKitStorage.savegame.settings.screenShake)
			{
				Vector3 direction = Vector3.zero;
				// Shakes toward the side the piece left by; death fields shake in a random
				// direction, and any other case passes a zero vector.
				if (gah.ga.isOffBoardLeft)
					direction = Vector3.left;
				else if (gah.ga.isOffBoardRight)
					direction = Vector3.right;
				else if (gah.ga.isOffBoardTop)
					direction = Vector3.up;
				else if (gah.ga.isOffBoardDown)
					direction = Vector3.down;
				else if (gah.ga.isOnDeathField)
					direction = Util.RandomDirection();
				CameraCtrl._.Shake(direction, delay * 2f + 0.28f, 0.5f);
			}
		}
	}
	
	/// <summary>
	/// Delays grow by 0.15 from 0.3. After the loop it waits twice the last delay before emitting
	/// OnMadeAMove, so an empty list still waits 0.3 s.
	/// </summary>
	public static IEnumerator MoveOnBlackHole(List<GridAwareHolder> toMoveToBlackHole)
	{
		yield return new WaitForSeconds(0.55f);
		
		float delay = 0.15f;
		foreach (GridAwareHolder gah in toMoveToBlackHole)
		{
			delay += 0.15f;
			gah.MoveToBlackHole(delay);
			AudioClips.PlayBlackHoleImplosionClip(delay + 0.25f);
		}
		yield return new WaitForSeconds(delay * 2f);
		Eventz.OnMadeAMove.Emit();
	}
	
	/// <summary>
	/// Walls recoil 0.1 units and live pieces 0.4 units: each jumps away from the bump source and
	/// eases back. Dead non-wall pieces do not move.
	/// </summary>
	IEnumerator Bump()
	{
		yield return new WaitForSeconds(Bullet.DURATION);
		if (ga.isWall)
		{
			Vector3 bumpDistance = (ga.bumpSource.AsVector3() - GaPos()).normalized * 0.1f;
			DOTween.Sequence()
				.Append(transform.DOBlendableLocalMoveBy(-bumpDistance, 0f))
				.Append(transform.DOBlendableLocalMoveBy(bumpDistance, 0.3f).SetEase(Ease.OutSine));
			GetComponent<Wall>().Blink();
		}
		else if (!ga.dead)
		{
			Vector3 bumpDistance = (ga.bumpSource.AsVector3() - GaPos()).normalized * 0.4f;
			DOTween.Sequence()
				.Append(transform.DOBlendableLocalMoveBy(-bumpDistance, 0f))
				.Append(transform.DOBlendableLocalMoveBy(bumpDistance, 0.2f).SetEase(SineEaseOut));
		}
	}
	
	IEnumerator Blast()
	{
		if (!moved)
		{
			// The direction is taken before the wait. The piece at the blast source normalizes a
			// zero vector, gets no offset, and only the scale pulse shows.
			Vector3 bumpDistance = ((transform.localPosition - GameManager.lastSource.AsVector3()).normalized) * 0.2f;
			yield return new WaitForSeconds(Bullet.DURATION * 0.9f);
			
			if (GameManager.lastSource.AsVector3() == transform.localPosition)
			{
				DOTween.Sequence()
					.Append(transform.DOBlendableScaleBy(new Vector3(0.1f, 0.1f, 0f), 0.03f).SetEase(Ease.OutBack))
					.Append(transform.DOBlendableScaleBy(new Vector3(-0.1f, -0.1f, 0f), 0.18f).SetEase(Ease.InSine));
			}
			
			DOTween.Sequence()
				.Append(transform.DOBlendableLocalMoveBy(bumpDistance, 0.03f).SetEase(Ease.OutBack))
				.Append(transform.DOBlendableLocalMoveBy(-bumpDistance, 0.18f).SetEase(Ease.InSine));
		}
	}
	
	IEnumerator ChangeType()
	{
		yield return null;
		changedType = true;
	}
	
	/// <summary>
	/// Runs only when ga.dead is false. It waits about a frame before checking undoInProgress, then
	/// pulses twice to 1.8× base.
	/// </summary>
	IEnumerator PulseIfDead()
	{
		if (!ga.dead)
		{
			yield return new WaitForSeconds(0f);
			
			if (!GameManager.undoInProgress)
			{
				pulsingSequence = DOTween.Sequence()
					.Append(transform.DOScale(baseScale * 1.8f, 0.05f).SetEase(Ease.InOutSine))
					.Append(transform.DOScale(baseScale, 0.2f).SetEase(Ease.InOutSine))
					.Append(transform.DOScale(baseScale * 1.8f, 0.05f).SetEase(Ease.InOutSine))
					.Append(transform.DOScale(baseScale, 0.2f).SetEase(Ease.InOutSine));
			}
		}
	}
	
	/// <summary>
	/// Loops every 0.1 s by calling itself from the sequence's final callback, until
	/// onMagneticField is false.
	/// </summary>
	void MagneticWobble()
	{
		if (onMagneticField)
		{
			Vector3 wobble = Util.RandomDirection() * 0.03f;
			DOTween.Sequence()
				.Append(transform.DOBlendableLocalMoveBy(wobble, 0.05f))
				.Append(transform.DOBlendableLocalMoveBy(-wobble, 0.05f))
				.AppendCallback(() => {
					MagneticWobble();
				});
		}
	}
	
	public Vector3 GaPos()
	{
		// Takes the logical x and y but keeps the current world z.
		return new Vector3(ga.x, ga.y, transform.position.z);
	}
	
	/// <summary>
	/// Ease-function signature; only t and d are used. The polynomial in t/d is 0 at the start and
	/// sums to exactly 1 at the end.
	/// </summary>
	static float OutBackCubic(float t, float d, float b, float c)
	{
		float t2 = (t = t / d) * t;
		float t3 = t2 * t;
		return 6.8975f * t3 * t2 + -27.59f * t2 * t2 + 45.385f * t3 + -36.59f * t2 + 12.8975f * t;
	}
	
	/// <summary>
	/// Same form; the coefficients 56 − 175 + 200 − 100 + 20 give 1 at t = d.
	/// </summary>
	static float OutElasticBig(float t, float d, float b, float c)
	{
		float t2 = (t = t / d) * t;
		float t3 = t2 * t;
		return 56f * t3 * t2 + -175f * t2 * t2 + 200f * t3 + -100f * t2 + 20f * t;
	}
	
	/// <summary>
	/// Quarter sine: 0 at the start, about 0.707 halfway, 1 at t = d.
	/// </summary>
	static float SineEaseOut(float t, float d, float b, float c)
	{
		return 1f * Mathf.Sin(t / d * (Mathf.PI / 2));
	}
}
