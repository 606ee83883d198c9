/*
 * Unlocks platform achievements in response to game events through Unity's Social API. Start tries
 * a login only once per run and subscribes one unlock to each of nine events. Unlock skips any id
 * already listed in the saved score; otherwise it reports 100% progress right away, or after a
 * login that succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Linq;

public class AchievementManager : MonoBehaviour {

	public Text log;

	/// <summary>
	/// Static, so it outlives scene reloads, and a new instance does not try the automatic login
	/// again.
	/// </summary>
	private static bool triedLogin;

	void Start(){

		if (! triedLogin) {
		
			triedLogin = true;
			Login(auth => ProcessAuthentication(auth));

		}

		Eventz.OnTutorialCompleted.Observer += () => Unlock(Constants.ACHIEVEMENT_1);
		Eventz.OnPack1Completed.Observer += () => Unlock(Constants.ACHIEVEMENT_2);
		Eventz.OnPack2Completed.Observer += () => Unlock(Constants.ACHIEVEMENT_3);
		Eventz.OnPack3Completed.Observer += () => Unlock(Constants.ACHIEVEMENT_4);
		Eventz.OnPack4Completed.Observer += () => Unlock(Constants.ACHIEVEMENT_5);
		Eventz.OnPack5Completed.Observer += () => Unlock(Constants.ACHIEVEMENT_6);
		Eventz.OnPack6Completed.Observer += () => Unlock(Constants.ACHIEVEMENT_7);
		Eventz.OnPack7Completed.Observer += () => Unlock(Constants.ACHIEVEMENT_8);
		Eventz.OnPack8Completed.Observer += () => Unlock(Constants.ACHIEVEMENT_9);
	}

	static void Login(System.Action<bool> cb) {
		Social.localUser.Authenticate(cb);
	}

	/// <summary>
	/// Opens the achievements view only when already signed in; otherwise the call just starts a
	/// login, and the user must ask again.
	/// </summary>
	public static void ShowAchievements(){

		if (!Social.localUser.authenticated) {
			Login(auth => ProcessAuthentication(auth));
		} else {
			Social.ShowAchievementsUI();
		}
	}
	
	static void ProcessAuthentication (bool success) {
	}

	/// <summary>
	/// The ReportProgress callbacks ignore their result, so a report that fails is not tried again
	/// here.
	/// </summary>
	static void Unlock(string achievementId) {
		
		if (!CloudKitStorage.savegame.score.unlockedAchievements.Contains (achievementId)) {
			if (Social.localUser.authenticated) {
				Social.ReportProgress(achievementId, 100.0d, success => { });
			} else {
				// login and try
				Login(success => {
					if(success && Social.localUser.authenticated){
						// logged in, try again
						Social.ReportProgress(achievementId, 100.0d, reportSuccess => { });
					}
				});
			}
		}
	}	
}
