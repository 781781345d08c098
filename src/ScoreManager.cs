/*
 * Keeps the current score and cherryScore in static fields shared with other scripts and mirrors
 * them in UI text, refreshing on Manage's score events while enabled. It also writes best scores
 * to PlayerPrefs and reports them through SocialService, skipping that during the tutorial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {
	/// <summary>
	/// Static, so the value survives scene loads; Start resets it and cherryScore to zero.
	/// </summary>
	public static int score = 0;
	public static int highScore;
	public static int lastScore;
	public static ScoreManager Instance; 
	public Text UIGamePlayScore;
	public Text UIGameOverScore;
	public Text UIGameOverHighScore;
	public Image tapAnim;
	public Text UIRubyScore;
	public Text tutorial;
	public GameObject okButton;
	public static int cherryScore;

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		}
	}

	private void Start() {
		score = 0;
		cherryScore = 0;
		if (UIRubyScore != null) {
			UIRubyScore.text = cherryScore.ToString();
		}
		if (UIGamePlayScore != null) {
			UIGamePlayScore.text = score.ToString();
		}
		tapAnim.gameObject.SetActive(false);
		tutorial.gameObject.SetActive(false);
		okButton.SetActive(false);
		// The tutorial hides both counters and shows the tutorial text with its ok button instead.
		if (GlobalData.isInTutorial == true) {
			UIRubyScore.gameObject.SetActive(false);
			UIGamePlayScore.gameObject.SetActive(false);
			tutorial.gameObject.SetActive(true);
			okButton.SetActive(true);
		}
		Manage.Instance.RandomBackground();
	}

	private void OnEnable() {
		Manage.scoreIncreased += ScoreIncreased;
		Manage.rubyScoreIncreased += RubyScoreIncreased;
	}

	private void OnDisable() {
		Manage.scoreIncreased -= ScoreIncreased;
		Manage.rubyScoreIncreased -= RubyScoreIncreased;
	}

	private void RubyScoreIncreased() {
		if (UIRubyScore != null) {
			UIRubyScore.text = cherryScore.ToString();
		}
	}

	private void ScoreIncreased() {
		if (UIGamePlayScore != null) {
			UIGamePlayScore.text = score.ToString();
		}
	}

	/// <summary>
	/// Uses the HighScore key, separate from the key_hs key that SaveHighScore and
	/// SyncScoreWithCloud use.
	/// </summary>
	public void SetHighScore() {
		int local = PlayerPrefs.GetInt("HighScore");
		if (local < score) {
			PlayerPrefs.SetInt("HighScore", score);
		}
	}

	public void SaveHighScore() {
		if (GlobalData.isInTutorial == true) return;
		if (UIGamePlayScore != null) {
			UIGamePlayScore.text = score.ToString();
		}
		int local = PlayerPrefs.GetInt("key_hs");
		// The score is reported before comparing, so every finished run is sent even when it is
		// not a new best; SetScore itself drops zero scores.
		SocialService.SetScore(score);
		lastScore = score;
		if (score > local) {
			PlayerPrefs.SetInt("key_hs", score);
		}
	}

	public void SetScoreToGameOverUI() {
		UIGameOverScore.text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.score)) + " " + score.ToString();
	}

	public void IncreaseScore() {
		StartCoroutine(IncreasingScore());
	}

	public void HideScore() {
		StartCoroutine(Action.ZoomTo(UIGamePlayScore.gameObject, PV.VECTOR_0, 0.2f));
	}

	public void ResetScore() {
		UIGamePlayScore.text = 0.ToString();
		// Zero scale keeps the counter invisible until something scales it up again.
		UIGamePlayScore.gameObject.transform.localScale = Vector3.zero;
		score = 0;
	}

	public void SyncScoreWithCloud() {
		SocialService.SetScore(PlayerPrefs.GetInt("key_hs"));
	}

	public static void SaveLastScore() {
		PlayerPrefs.SetInt("lastScore", score);
	}

	public static int GetLastScore() {
		return PlayerPrefs.GetInt("lastScore");
	}

	public void GiveStar() {
		SoundManager.Instance.PlaySound(SoundManager.Instance.giveStar);
		if (GlobalData.isInTutorial == false) {
			IStore.Give("vc", 1);
		}
	}

	private IEnumerator IncreasingScore() {
		// Updates the text directly rather than through the Manage event, so the display changes
		// even if that event is not raised.
		score++;
		UIGamePlayScore.text = score.ToString();
		SoundManager.Instance.PlaySound(SoundManager.Instance.scoreCollect);
		yield return PV.WAIT_FOR_P2;
	}
}
