/*
 * Plays the game's music and sound effects from one scene object that survives scene loads and is
 * reached through the static field _. Start fills the lists of variants and records each song's
 * scene volume. Most static Play methods check the saved audio setting and start the Play
 * coroutine, many first adding a short delay when an action sound is already playing. Update moves
 * to the next song when the current one ends while the game runs, and PlaySong fades it in from
 * silence.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class AudioClips : MonoBehaviour {

	/// <summary>
	/// Set in Start; every static method reads it, so none of them may run before that.
	/// </summary>
	private static AudioClips _;

	public AudioSource song1;
	public AudioSource song2;
	public AudioSource stoneNotReactableClip;
	public AudioSource levelButtonClip;
	public AudioSource colorChangeClip;
	public AudioSource selectLevel;
	public AudioSource undo;
	public AudioSource quit;
	public AudioSource startLevel;
	public AudioSource despawnLevel;
	public AudioSource wallClick;

	public AudioSource explosion1;
	public AudioSource explosion2;
	public AudioSource explosion3;
	public AudioSource explosion4;

	private List<AudioSource> songs;
	/// <summary>The volumes the scene gave the songs: the targets of PlaySong's fade.</summary>
	private List<float> songVolumes;

	public AudioSource blackHoleImplosion1;
	public AudioSource blackHoleImplosion2;
	public AudioSource blackHoleImplosion3;
	public AudioSource blackHoleImplosion4;

	public AudioSource trigger0;
	public AudioSource trigger1;
	public AudioSource trigger2;
	public AudioSource trigger3;
	public AudioSource trigger4;

	public AudioSource bullet0;
	public AudioSource bullet1;
	public AudioSource bullet2;
	public AudioSource bullet3;
	public AudioSource bullet4;

	public AudioSource ratingStar1;
	public AudioSource ratingStar2;
	public AudioSource ratingStar3;

	public AudioSource won;
	public AudioSource lost;

	private List<AudioSource> triggers;
	private List<AudioSource> explosions;
	private List<AudioSource> bullets;
	private List<AudioSource> blackHoleImplosions;

	public AudioSource wonExplosion;

	/// <summary>
	/// Static, so the playing song and its place in the rotation are kept across scenes.
	/// </summary>
	private static AudioSource currentSong;
	private static int songIndex;
	private static int timeSamples;

	/// <summary>
	/// Checked when a delayed clip's coroutine starts, not when its delay ends.
	/// </summary>
	public static bool AUDIO_ON = true;

	void Start() {
		_ = this;

		DontDestroyOnLoad (this.gameObject);

		songs = new List<AudioSource>();
		songs.Add (song1);
		songs.Add (song2);
		// Taken before any fade changes them; index i matches songs[i].
		songVolumes = songs.ConvertAll (song => song.volume);

		triggers = new List<AudioSource>();
		triggers.Add (trigger0);
		triggers.Add (trigger1);
		triggers.Add (trigger2);
		triggers.Add (trigger3);
		triggers.Add (trigger4);
		
		explosions = new List<AudioSource>();
		explosions.Add (explosion1);
		explosions.Add (explosion2);
		explosions.Add (explosion3);
		explosions.Add (explosion4);
		
		blackHoleImplosions = new List<AudioSource>();
		blackHoleImplosions.Add (blackHoleImplosion1);
		blackHoleImplosions.Add (blackHoleImplosion2);
		blackHoleImplosions.Add (blackHoleImplosion3);
		blackHoleImplosions.Add (blackHoleImplosion4);
		
		bullets = new List<AudioSource>();
		bullets.Add (bullet0);
		bullets.Add (bullet1);
		bullets.Add (bullet2);
		bullets.Add (bullet3);
		bullets.Add (bullet4);
	}

	/// <summary>
	/// Static and separate from Start, so these handlers are added only when some caller runs it;
	/// each call adds another set.
	/// </summary>
	public static void AttachToEvents() {
		Eventz.OnTurnedOffMusic.Observer += delegate() {

			if(currentSong){
				currentSong.Stop();
			}
		};
		
		Eventz.OnTurnedOffAudio.Observer += delegate() {
			
			
		};
		
		Eventz.OnTurnedOnAudio.Observer += delegate() {
			
			
		};
		
		Eventz.OnQuitLevel.Observer += delegate() {
			
			if(currentSong){
				
				// Fades to silence over one second and stops the source when the fade finishes.
				currentSong.DOFade(0, 1).OnComplete(currentSong.Stop);
			}
		};
	}
	
	void Update() {

		if (CloudKitStorage.savegame.settings.music) {
			// A song that has stopped while the game runs is read as a song that has ended.
			if(currentSong && !currentSong.isPlaying && GameManager.gameRunning){
				
				// Wraps around the song list: with two songs, index 0 goes to 1 and 1 goes back to
				// 0.
				songIndex = songIndex == _.songs.Count - 1 ? 0 : songIndex + 1;
				// The next song starts from its beginning.
				timeSamples = 0;

				PlaySong();
			}
		}
	}

	public static void PlaySong() {
		if (CloudKitStorage.savegame.settings.music) {

			// Does nothing while a song is still playing, so repeated calls do not restart it.
			if(!currentSong || !currentSong.isPlaying){

				currentSong = _.songs[songIndex];
				currentSong.timeSamples = timeSamples;

				// The volume set in the editor is the target of the fade, even when the quit fade
				// left the source at 0.
				float tvol = _.songVolumes[songIndex];

				currentSong.volume = 0;

				// DOTween raises the volume from 0 to the stored level over two seconds while the
				// clip plays.
				currentSong.DOFade(tvol, 2); 
				currentSong.Play();
			}
		}
	}

	public static void StopSong() {
		
		if(currentSong){
			
			currentSong.Stop();
		}
	}
	
	/// <summary>
	/// Plays the same source as PlayLevelButtonClip.
	/// </summary>
	public static void PlayMenuButtonClip() {

		if (CloudKitStorage.savegame.settings.audio) {
			
			_.levelButtonClip.Play();
		}
	}
	
	public static void PlayLevelButtonClip() {

		if (CloudKitStorage.savegame.settings.audio) {
			
			_.levelButtonClip.Play();
		}
	}	

	public static void PlayStoneNotReactableClip() {
		if (CloudKitStorage.savegame.settings.audio) {
			_.stoneNotReactableClip.Play();
		}
	}

	public static void PlayColorChangeClip() {

		if (CloudKitStorage.savegame.settings.audio) {

			float delay = 0;

			if(IsAnyActionClipPlaying()){
				delay += 0.02f; // a bit look like the other, to give little time
			}

			_.StartCoroutine(_.Play(_.colorChangeClip, delay));
		}
	}

	public static void PlaySelectLevelClip() {
		if (CloudKitStorage.savegame.settings.audio) {
			_.selectLevel.Play();
		}
	}

	public static void PlayStartLevelClip(float delay) {
		if (CloudKitStorage.savegame.settings.audio) {
			_.StartCoroutine(_.Play(_.startLevel, delay));
		}
	}

	public static void PlayDespawnLevelClip(float delay) {
		if (CloudKitStorage.savegame.settings.audio) {
			_.StartCoroutine(_.Play(_.despawnLevel, delay));
		}
	}
	public static void PlayUndoClip() {
		if (CloudKitStorage.savegame.settings.audio) {
			_.undo.Play();
		}
	}
	
	public static void PlayQuitClip() {
		if (CloudKitStorage.savegame.settings.audio) {
			_.quit.Play();
		}
	}

	/// <summary>
	/// Only 1, 2 and 3 have a clip; any other value plays nothing.
	/// </summary>
	public static void PlayRatingStarClip(int i) {
		if (CloudKitStorage.savegame.settings.audio) {
			switch(i){
			case 1:
				_.ratingStar1.Play();
				break;
			case 2:
				_.ratingStar2.Play();
				break;
			case 3:
				_.ratingStar3.Play();
				break;
			}
		}
	}

	/// <summary>
	/// Like the other delayed clips, this waits 0.02 seconds longer when an explosion, trigger,
	/// bullet, colour change or implosion sound is still playing, so the two do not start together.
	/// </summary>
	public static void PlayWonClip(float delay) {
		if (CloudKitStorage.savegame.settings.audio) {

			if(IsAnyActionClipPlaying()){
				delay += 0.02f;
			}

			_.StartCoroutine(_.Play(_.won, delay));
		}
	}

	public static void PlayWonExplosionClip(float delay = 0) {

		if (CloudKitStorage.savegame.settings.audio) {

			if(IsAnyActionClipPlaying()){
				delay += 0.02f;
			}
			_.StartCoroutine(_.Play (_.wonExplosion, delay));
		}
	}
	public static void PlayLostClip(float delay) {
		if (CloudKitStorage.savegame.settings.audio) {

			if(IsAnyActionClipPlaying()){
				delay += 0.02f;
			}

			_.StartCoroutine(_.Play(_.lost, delay));
		}
	}

	public static void PlayExplosionClip(float delay = 0) {
		if (CloudKitStorage.savegame.settings.audio) {

			if(IsAnyActionClipPlaying()){
				delay += 0.02f;
			}

			// The source comes from PickRandom over the four explosion variants.
			_.StartCoroutine(_.Play(_.explosions.PickRandom(), delay));
		}
	}

	public static void PlayBlackHoleImplosionClip(float delay = 0) {
		if (CloudKitStorage.savegame.settings.audio) {

			if(IsAnyActionClipPlaying()){
				delay += 0.02f;
			}

			_.StartCoroutine(_.Play(_.blackHoleImplosions.PickRandom(), delay));
		}
	}

	public static void PlayTriggerClip(float delay = 0) {
		if (CloudKitStorage.savegame.settings.audio) {

			if(IsAnyActionClipPlaying()){
				delay += 0.02f;
			}

			_.StartCoroutine(_.Play(_.triggers.PickRandom(), delay));
		}
	}
	
	public static void PlayBulletClip(float delay = 0) {
		
		if (CloudKitStorage.savegame.settings.audio) {

			if(IsAnyActionClipPlaying()){
				delay += 0.02f;
			}

			_.StartCoroutine(_.Play(_.bullets.PickRandom(), delay));
		}
	}

	public static void PlayWallClickClip(float delay = 0) {
		if (CloudKitStorage.savegame.settings.audio) {

			if(IsAnyActionClipPlaying()){
				delay += 0.02f;
			}

			_.StartCoroutine(_.Play(_.wallClick, delay));
		}
	}
	
	/// <summary>
	/// Waits delay seconds of scaled time before starting the clip.
	/// </summary>
	IEnumerator Play(AudioSource clip, float delay) {
		if (AUDIO_ON) {
			yield return new WaitForSeconds (delay);
			clip.Play ();
		}
	}

	/// <summary>
	/// True while any variant in the four sound lists or the colour-change clip is playing; these
	/// are the action sounds that push later clips back.
	/// </summary>
	private static bool IsAnyActionClipPlaying() {
		return IsPlaying(_.explosions) || IsPlaying(_.triggers) || IsPlaying(_.bullets) || _.colorChangeClip.isPlaying || IsPlaying(_.blackHoleImplosions);
	}

	/// <summary>
	/// Checks every source without stopping early; an empty list gives false.
	/// </summary>
	private static bool IsPlaying(List<AudioSource> clips) {
		bool isP = false;

		foreach (AudioSource clip in clips) {
			if(clip.isPlaying){
				isP = true;
			}			
		}
		return isP;
	}
}
