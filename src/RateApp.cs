/*
 * Shows the rate-this-game pop-up once, after at least 20 recorded plays, and remembers in
 * PlayerPrefs that it was shown.
 */
using UnityEngine;

public class RateApp : MonoBehaviour {
	public const string REVIEW_KEY = "reviewKey";
	public static bool isNeedToShow = false;

	public static bool CheckForReviewApp() {
		if (PlayerPrefs.GetInt(REVIEW_KEY) == 0) {
			if (PlayerPrefs.GetInt(Stat.GAME_PLAYED) >= 20) {
				isNeedToShow = true;
				ShowReview();
				return true;
			}
		}
		return false;
	}

	public static void ShowReview() {
		// Marked before opening, so dismissing the pop-up still prevents it from returning.
		PlayerPrefs.SetInt(REVIEW_KEY, 1);
		Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.rate)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.if_you_like_this_game)), Notification.TYPE.RATE);
	}
}
