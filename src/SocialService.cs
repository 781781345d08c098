/*
 * Connects the game to Google Play Games through Unity's Social API and to the Facebook SDK. On
 * start it activates Play Games, silently signs in when the stored status allows, and initialises
 * Facebook. Afterwards it unlocks score achievements from Manage's score event, reports scores,
 * and opens the leaderboard and achievement screens with on-demand sign-in. It also shares links
 * or screenshots. Sign-in status persists in PlayerPrefs under IS_LOGGED_IN.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using Facebook.Unity;
using System.Collections;
using System;
using System.Collections.Generic;

public class SocialService : MonoBehaviour {
	public static SocialService Instance;
	private const string IS_LOGGED_IN = "CS_IS_LOGGED_IN";
	
	/// <summary>
	/// Score values that unlock an achievement; ScoreIncreased needs an exact match, so a score
	/// that skips past a key never unlocks that one.
	/// </summary>
	private Dictionary<int, string> ACHIEVEMENT_IDS = new Dictionary<int, string>() {
		{5, GameServices.ACHIEVEMENT_IDS_5},
		{10, GameServices.ACHIEVEMENT_IDS_10},
		{25, GameServices.ACHIEVEMENT_IDS_25},
		{50, GameServices.ACHIEVEMENT_IDS_50},
		{100, GameServices.ACHIEVEMENT_IDS_100},
		{200, GameServices.ACHIEVEMENT_IDS_200},
		{500, GameServices.ACHIEVEMENT_IDS_500}
	};
	void Awake() {
		Init();
	}

	void Start() {
		// Activation comes first, so the Social calls in CheckLogin and later go through Play
		// Games.
		PlayGamesPlatform.Activate();
		CheckLogin();
		InitFacebook();
	}

	void Init() {
		if (Instance == null) {
			Instance = this;
		}
	}

	void OnEnable() {
		Manage.scoreIncreased += ScoreIncreased;
	}

	void OnDisable() {
		Manage.scoreIncreased -= ScoreIncreased;
	}

	void ScoreIncreased() {
		if (GlobalData.isInTutorial == false && ACHIEVEMENT_IDS.ContainsKey(ScoreManager.score)) {
			UnlockAchievement(ACHIEVEMENT_IDS[ScoreManager.score]);
		}
	}

	private void InitFacebook() {
		if (!FB.IsInitialized) {
			FB.Init(InitCallback, OnHideUnity);
		} else {
			FB.ActivateApp();
		}
	}

	private void InitCallback () {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity (bool isGameShown) {
	}

	public static void ShareOnFacebook(Action<bool> success) {
		FB.ShareLink(
			new Uri("https://fb.me/APP_LINK_ID"),
			Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.shared_title)),
			Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.download_this_amazing_game)),
			new Uri("https://images.example/app_logo.png"),
			result => {
				// Success requires an uncancelled dialog with a null or empty error; every other
				// outcome reports false.
				if (result.Cancelled == false) {
					if (result.Error == null || result.Error == string.Empty) {
						success(true);
					} else {
						success(false);
					}
				} else {
					success(false);
				}
			}
		);
	}

	public static void InviteOnFacebook(Action<bool> success) {
		FB.Mobile.AppInvite(
			new Uri("https://fb.me/APP_LINK_ID"),
			new Uri("https://images.example/app_logo.png"),
			result => {
				if (result.Cancelled == false) {
					if (result.Error == null || result.Error == string.Empty) {
						success(true);
					} else {
						success(false);
					}
				} else {
					success(false);
				}
			}
		);
	}
	
	private void CheckLogin() {
		if (IsAlreadyLoggedIn()) {
			Login(success => {
			});
		}
	}

	public static void Login(Action<bool> success) {
		// An already authenticated user succeeds immediately without rewriting the stored status.
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate((bool done) => {
				if (done) {
					SetLoginStatus(true);
					success(true);
				} else {
					SetLoginStatus(false);
					success(false);
				}
			});
		} else {
			success(true);
		}
	}

	public static void UnlockAchievement(string id) {
		if (Social.localUser.authenticated) {
			// Reports full progress of 100 and ignores the result; nothing is queued while signed
			// out.
			Social.ReportProgress(id, 100, success => {

			});
		}
	}

	public static void SetScore(int score) {
		// Zero or negative scores and signed-out users are skipped; the log line is written before
		// the report completes, whatever its result.
		if (Social.localUser.authenticated && score > 0) {
			Debug.Log("score send done");
			Social.ReportScore(score, "YOUR_LEADERBOARD_ID", success => {

			});
		}
	}

	public static void ShowLeaderBoard() {
		if (Social.localUser.authenticated) {
			Social.ShowLeaderboardUI();
		} else {
			// A failed sign-in shows the network error pop-up instead of the leaderboard.
			Login(success => {
				if (success) {
					Social.ShowLeaderboardUI();
				} else {
					Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.there_was_a_problem_connection_to_the_network)), Notification.TYPE.ERROR);
				}
			});
		}
	}

	public static void ShowAchievement() {
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		} else {
			Login(success => {
				if (success) {
					Social.ShowAchievementsUI();
				} else {
					Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.there_was_a_problem_connection_to_the_network)), Notification.TYPE.ERROR);
				}
			});
		}
	}

	public static void LogOut() {
		// Storing logged-out means CheckLogin will not attempt a silent sign-in on later launches.
		SetLoginStatus(false);
		PlayGamesPlatform.Instance.SignOut();
	}
	
	private static bool IsAlreadyLoggedIn() {
		// Zero stands for logged in, and PlayerPrefs.GetInt returns 0 for a missing key, so a
		// first launch counts as logged in and CheckLogin tries to sign in.
		return PlayerPrefs.GetInt(IS_LOGGED_IN) == 0;
	}
	
	private static void SetLoginStatus(bool loggedIn) {
		PlayerPrefs.SetInt(IS_LOGGED_IN, loggedIn ? 0 : 1);
	}

	public void Share(string title, string message) {
		StartCoroutine(Sharing(title, message));
	}
	
	private IEnumerator Sharing(string title, string message) {
		yield return new WaitForEndOfFrame();//you need to wait for the end of frame before grabbing the image
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Reads the whole screen from the current render target into the texture; Apply uploads
		// the pixels before the texture is handed to ShareImage.
		tex.ReadPixels(new Rect(0,0,width,height), 0,0);
		tex.Apply();
		Services.API.ShareAPI.ShareImage(title, message, tex);
	}
}
