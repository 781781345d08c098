/*
 * Drives one modal overlay on a single canvas that shows either a typed pop-up or a loading
 * progress bar. OpenPopUp picks the icon and buttons for a TYPE and records it in CURRENT_ACTION.
 * Submit later reads CURRENT_ACTION to decide what the confirm button does. Both close paths run
 * the ClosingPopUp coroutine, which shrinks and hides the canvas and then fires a callback. The
 * static Notify reference lets other scripts open pop-ups, and isOpened and isClicked carry state
 * across these coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
public class Notification : MonoBehaviour {
	public enum TYPE {
		ERROR,
		SUCCESS,
		RATE,
		REVIVAL,
		ERROR_REVIVAL,
		PAUSE,
		FACEBOOK
	}
	public static Notification Notify;
	public GameObject canvas;
	/// <summary>
	/// Written by OpenPopUp and read by Submit and ClosePopUp to choose what happens after closing.
	/// </summary>
	public TYPE CURRENT_ACTION;
	public Image NotificationPanel;
	public Text UIPopUpTitle;
	public Text UIPopUpDescription;
	public GameObject UIParentPopUp;
	public GameObject UIRateImage;
	public GameObject UIRevivalImage;
	public GameObject UISuccessImage;
	public GameObject UIErrorImage;
	public GameObject UIPAUSEImage;
	public GameObject UIFacebook;
	/// <summary>
	/// Indices 0 and 1 are the two-choice pair and index 2 is the single confirm button, so both
	/// arrays need at least three entries in matching order.
	/// </summary>
	public GameObject[] buttons;
	public Text[] buttonTexts;
	public GameObject UIParentProgressBar;
	public GameObject UIProgressBarLoading;
	public Text UIProgressBarLoadingText;
	public Image UIProgressBarPanel;
	/// <summary>
	/// Blocks a second Submit until the current close animation has finished and its callback
	/// clears the flag, so taps during the animation are ignored.
	/// </summary>
	private bool isClicked = false;
	public bool isOpened = false;
	void Awake() {
		if (Notify == null) {
			Notify = this;
		}
	}
	public void Start() {
		canvas.SetActive(false);
		// Starts the pop-up at zero width and height, keeping z at 1, so the first ZoomTo grows it
		// from nothing.
		UIParentPopUp.transform.localScale = new Vector3(0,0,1);
	}
	/// <summary>
	/// The callback gets true once the bar has finished both zoom steps; the text fade is still
	/// running at that point.
	/// </summary>
	public void ShowProgressBar(Action<bool> isShowing) {
		StartCoroutine(ShowingProgressBar(isShown => {
			isShowing(isShown);
		}));
	}
	public void HideProgressBar() {
		StartCoroutine(HidingProgressBar());
	}
	public void OpenPopUp(string title, string description, TYPE T) {
		isOpened = true;
		canvas.SetActive(true);
		StartCoroutine(Action.FadeTo(NotificationPanel, 0.8f, 0.2f));
		UIPopUpTitle.text = title;
		UIPopUpDescription.text = description;
		// Each case shows exactly one icon, shows either the single button or the two-button pair
		// (REVIVAL, RATE), and labels the visible buttons from Localize.
		switch(T) {
		case TYPE.SUCCESS:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.ok));
			CURRENT_ACTION = TYPE.SUCCESS;
			UISuccessImage.SetActive(true);
			UIRevivalImage.SetActive(false);
			UIErrorImage.SetActive(false);
			UIPAUSEImage.SetActive(false);
			UIRateImage.SetActive(false);
			UIFacebook.SetActive(false);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.ERROR:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.ok));
			CURRENT_ACTION = TYPE.ERROR;
			UISuccessImage.SetActive(false);
			UIRevivalImage.SetActive(false);
			UIErrorImage.SetActive(true);
			UIRateImage.SetActive(false);
			UIPAUSEImage.SetActive(false);
			UIFacebook.SetActive(false);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.ERROR_REVIVAL:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.ok));
			CURRENT_ACTION = TYPE.ERROR_REVIVAL;
			UISuccessImage.SetActive(false);
			UIRevivalImage.SetActive(false);
			// ERROR_REVIVAL reuses the error icon; it differs from ERROR only in CURRENT_ACTION,
			// which makes ClosePopUp load the Gameover level.
			UIErrorImage.SetActive(true);
			UIRateImage.SetActive(false);
			UIPAUSEImage.SetActive(false);
			UIFacebook.SetActive(false);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.REVIVAL:
			buttons[0].SetActive(true);
			buttons[1].SetActive(true);
			buttons[2].SetActive(false);
			// For a revival offer the left button reads resume, and Submit then plays a
			// REVIVAL_OFFER video ad.
			buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.resume));
			buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.no));
			CURRENT_ACTION = TYPE.REVIVAL;
			UISuccessImage.SetActive(false);
			UIRevivalImage.SetActive(true);
			UIErrorImage.SetActive(false);
			UIRateImage.SetActive(false);
			UIPAUSEImage.SetActive(false);
			UIFacebook.SetActive(false);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.RATE:
			buttons[0].SetActive(true);
			buttons[1].SetActive(true);
			buttons[2].SetActive(false);
			buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.yes));
			buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.no));
			CURRENT_ACTION = TYPE.RATE;
			UISuccessImage.SetActive(false);
			UIRevivalImage.SetActive(false);
			UIErrorImage.SetActive(false);
			UIRateImage.SetActive(true);
			UIPAUSEImage.SetActive(false);
			UIFacebook.SetActive(false);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.PAUSE:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.yes));
			CURRENT_ACTION = TYPE.PAUSE;
			UISuccessImage.SetActive(false);
			UIRevivalImage.SetActive(false);
			UIErrorImage.SetActive(false);
			UIRateImage.SetActive(false);
			UIPAUSEImage.SetActive(true);
			UIFacebook.SetActive(false);
			// PAUSE skips the zoom coroutine: ShowingPopUP snaps the parent to PV.VECTOR_1
			// immediately, and the pause icon is given the same scale here.
			UIPAUSEImage.transform.localScale = PV.VECTOR_1;
			ShowingPopUP();
			break;
		case TYPE.FACEBOOK:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.ok));
			CURRENT_ACTION = TYPE.FACEBOOK;
			UISuccessImage.SetActive(false);
			UIRevivalImage.SetActive(false);
			UIErrorImage.SetActive(false);
			UIRateImage.SetActive(false);
			UIPAUSEImage.SetActive(false);
			UIFacebook.SetActive(true);
			StartCoroutine(ShowingPopUp());
			break;
		}
	}
	/// <summary>
	/// Unlike the overload below, this path clears GlobalData.isInPause and isClicked itself and,
	/// for the two revival types, leaves for the Gameover level once the pop-up is hidden.
	/// </summary>
	public void ClosePopUp() {
		if (Time.timeScale == 0) {
			Manage.Instance.DoResume();
		}
		StartCoroutine(ClosingPopUp(isClosed => {
			GlobalData.isInPause = false;
			isClicked = false;
			if (CURRENT_ACTION == TYPE.REVIVAL || CURRENT_ACTION == TYPE.ERROR_REVIVAL) {
				Navigation.Instance.LoadLevel("Gameover");
			}
		}));
	}
	/// <summary>
	/// Only closes and reports; any follow-up, including clearing isClicked, is left to the
	/// caller's callback, which is how Submit uses it.
	/// </summary>
	public void ClosePopUp(Action<bool> done) {
		StartCoroutine(ClosingPopUp(isClosed => {
			done(isClosed);
		}));
	}
	public void Submit() {
		if (isClicked == false) {
			isClicked = true; 
			switch(CURRENT_ACTION) {
			case TYPE.SUCCESS:
				ClosePopUp(isClosed => {
					isClicked = false;
				});
				break;
			case TYPE.ERROR:
				ClosePopUp(isClosed => {
					isClicked = false;
				});
				break;
			case TYPE.ERROR_REVIVAL:
				ClosePopUp(isClosed => {
					isClicked = false;
				});
				break;
			// The store page opens only after the pop-up is hidden; isNeedToShow is cleared again
			// here although ClosingPopUp already cleared it.
			case TYPE.RATE:
				ClosePopUp(isClosed => {
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.thecyravan.mazik");
					isClicked = false;
					RateApp.isNeedToShow = false;
				});
				break;
			case TYPE.REVIVAL:
				ClosePopUp(isClosed => {
					AdScheme.Instance.ShowVideoAd(VideoType.REVIVAL_OFFER);
					isClicked = false;
				});
				break;
			case TYPE.PAUSE:
				// Resume is requested before the close animation starts, unlike the other cases,
				// whose work waits for the callback.
				Manage.Instance.DoResume();
				ClosePopUp(isClosed => {
					GlobalData.isInPause = false;
					isClicked = false;
				});
				break;
			case TYPE.FACEBOOK:
				ClosePopUp(isClosed => {
					isClicked = false;
				});
				break;
			}
		}
	}
	/// <summary>
	/// Instant, non-animated show used for PAUSE; it sets the backdrop alpha through Colors.Alpha
	/// with 150 instead of fading.
	/// </summary>
	private void ShowingPopUP() {
		canvas.SetActive(true);
		NotificationPanel.color = Colors.Alpha(NotificationPanel.color, 150);
		UIParentPopUp.transform.localScale = PV.VECTOR_1;
	}
	private IEnumerator ShowingProgressBar(Action<bool> isShown) {
		canvas.SetActive(true);
		StartCoroutine(Action.FadeTo(NotificationPanel, 0.8f, 0.2f));
		UIParentProgressBar.SetActive(true);
		StartCoroutine(Action.ZoomTo(UIProgressBarLoading, PV.VECTOR_1_P3, 0.2f));
		yield return PV.WAIT_FOR_P2;

		StartCoroutine(Action.ZoomTo(UIProgressBarLoading, PV.VECTOR_1, 0.2f));
		yield return PV.WAIT_FOR_P2;
		StartCoroutine(Action.FadeTo(UIProgressBarLoadingText, 1.2f, 0.2f));
		isShown(true);
	}
	private IEnumerator HidingProgressBar() {
		StartCoroutine(Action.ZoomTo(UIProgressBarLoading, PV.VECTOR_1_P3, 0.2f));
		yield return PV.WAIT_FOR_P2;

		StartCoroutine(Action.ZoomTo(UIProgressBarLoading, PV.VECTOR_0, 0.2f));

		// Fading to a negative target makes the text and the backdrop reach zero alpha before the
		// fade ends.
		StartCoroutine(Action.FadeTo(UIProgressBarLoadingText, -0.1f, 0.2f));
		StartCoroutine(Action.FadeTo(NotificationPanel, -0.1f, 0.2f));

		yield return PV.WAIT_FOR_P2;
		// Deactivating only after the final wait lets the shrink and both fades play out before
		// the canvas disappears.
		UIParentProgressBar.SetActive(false);
		canvas.SetActive(false);
	}
	private IEnumerator ShowingPopUp() {
		StartCoroutine(Action.ZoomTo(UIParentPopUp, PV.VECTOR_1_P3, 0.2f));
		yield return PV.WAIT_FOR_P2;
		StartCoroutine(Action.ZoomTo(UIParentPopUp, PV.VECTOR_1, 0.2f));
	}
	private IEnumerator ClosingPopUp(Action<bool> isClosed) {
		// Any close clears the rate flag, whatever pop-up was shown.
		RateApp.isNeedToShow = false;
		// The upward zoom runs only for an open pop-up; otherwise the wait still happens before
		// shrinking to zero.
		if (isOpened) {
			StartCoroutine(Action.ZoomTo(UIParentPopUp, PV.VECTOR_1_P3, 0.2f));
		}
		yield return PV.WAIT_FOR_P2; 
		StartCoroutine(Action.ZoomTo(UIParentPopUp, PV.VECTOR_0, 0.2f));

		StartCoroutine(Action.FadeTo(NotificationPanel, -0.1f, 0.2f));
		yield return PV.WAIT_FOR_P2;
		isOpened = false;
		canvas.SetActive(false);
		isClosed(true);
		yield return null;
	}
}
