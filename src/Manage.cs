/*
 * Runs the menu and gameplay flow: it answers the play button by sliding the menu bars away and
 * loading the gameplay scene. It handles pause, resume, revive and game over, and exposes static
 * events that other scripts raise. DoGameOver is guarded by GlobalData.isGameOver, so each run is
 * saved and counted once; DoReset and DoRevive clear that flag to allow the next one. Pausing sets
 * Time.timeScale to 0, and DoResume restores it.
 */
using UnityEngine;
using System.Collections;
using GoogleFadPlugin;
using UnityEngine.UI;

public class Manage : MonoBehaviour
{
    // Singleton instance.
    public static Manage Instance;

    public bool isGameOver = false;
    bool isPause;

    /// <summary>
    /// GameObjects.
    /// </summary>
    public GameObject statusLayer;
    public GameObject levelLayer;
    
    public GameObject ball;
    public GameObject bar1;
    public GameObject bar2;
    public GameObject playButton;
    public GameObject highscoreBadge;

    public GameObject incentiveService;
    public GameObject characterPanel;


    public Sprite[] bgs;
    public SpriteRenderer background;

    [SerializeField] GameObject _pause;
    [SerializeField]
    Text scoreText;
    [SerializeField]
    Text highscoreText;
    [SerializeField]
    Text cherryScoreText;


    public static Color bgColor;
    public static Color levelColor;
    public static Color barColor;

    public static Sprite currSprite;
    public static bool timeStop;


    public static bool showInterstitial;

    public static bool wasInGameplay;

    public static string currentLevel = "Circle";
    public static string lastPlayedLevel = "Gameplay";

    void Awake()
    {
        // Each new instance replaces the previous one, so Instance points at the most recently
        // woken manager.
        Instance = this;

        // Records the name of the scene this object was loaded in.
        currentLevel = Application.loadedLevelName;
    }

    void Start()
    {
        DoReset();
        // The screen after a run shows its score, the best score and the cherries.
        if (scoreText) { scoreText.text = ScoreManager.score.ToString(); }
        // The best score is read from the key_hs preference, which gives 0 when unset.
        if (highscoreText) { highscoreText.text = PlayerPrefs.GetInt("key_hs").ToString(); }
        if (cherryScoreText) { cherryScoreText.text = ScoreManager.cherryScore.ToString(); }

        if (PlayerPurchaseManager.Instance)
        {
            PlayerPurchaseManager.Instance.CheckToShowPlayer();
        }

    }

    /// <summary>
    /// bgs must hold at least one sprite; the integer range excludes bgs.Length, so every drawn
    /// index is valid.
    /// </summary>
    public void RandomBackground()
    {
        int rand = Random.Range(0, bgs.Length);
        background.sprite = bgs[rand];
    }


    /// <summary>
    /// Hides the menu's score, best score, incentive, character and badge UI before the exit
    /// animation.
    /// </summary>
    void PlayButtonPressed()
    {
        
        if (scoreText) { scoreText.gameObject.SetActive(false); } 
        if (highscoreText) { highscoreText.gameObject.SetActive(false); }

        if (incentiveService) { incentiveService.SetActive(false); }
        if (characterPanel) { characterPanel.SetActive(false); }
        if (highscoreBadge) { highscoreBadge.SetActive(false); }


        StartCoroutine(PlayAnim());
    }

    /// <summary>
    /// bar1 slides right and bar2 slides left by 1200 while the button shrinks; only bar2's move is
    /// awaited (0.5 s) before play starts and Gameplay loads.
    /// </summary>
    IEnumerator PlayAnim()
    {
        StartCoroutine(Action.Move(bar1, bar1.transform.localPosition + Vector3.right* 1200, 0.5f));

        StartCoroutine(Action.ZoomTo(playButton, Vector3.zero, 0.3f));
        yield return StartCoroutine(Action.Move(bar2, bar2.transform.localPosition - Vector3.right * 1200, 0.5f));
        Instance.DoPlay();
        Navigation.Instance.LoadLevel("Gameplay");
    }

    /// <summary>
    /// Subscriptions follow the enabled state, so a disabled manager no longer reacts to play or
    /// game over.
    /// </summary>
    void OnEnable()
    {
        gameOver += OnGameOver;

        Buttons.playButtonPressed += PlayButtonPressed;
    }

    void OnDisable()
    {
        gameOver -= OnGameOver;

        Buttons.playButtonPressed -= PlayButtonPressed;
    }


    public void DoIncentiveBonus()
    {
        BonusCurrency.Instance.ShowCelebration(25);
    }

    /// <summary>
    /// Clears isGameOver so a later DoGameOver can run again. DoPause runs last, so unless the game
    /// is already paused it hides statusLayer again, shows the pause panel and freezes time until
    /// DoResume.
    /// </summary>
    public void DoRevive()
    {
        AdService.IS_IN_REVIVAL = true;
        GlobalData.isGameOver = false;
        statusLayer.SetActive(true);
        OnPlayerReviveEvent();
        StartCoroutine(DoingRevival());
        AnalyticsService.Report("Mazik - Revival Game Play");
        DoPause();
    }

    public delegate void ScoreIncreased();
    public static event ScoreIncreased scoreIncreased;
    /// <summary>
    /// This and the other raisers without a null check invoke their handlers directly, so at least
    /// one handler must be subscribed before raising; GameOverEvent and OnPlayerReviveEvent skip
    /// the call when none is.
    /// </summary>
    public static void ScoreIncreaseEvent()
    { scoreIncreased(); }

    public delegate void DiamondCollided();
    public static event DiamondCollided diamondCollided;
    public static void DiamondCollidedEvent()
    { diamondCollided(); }


    public delegate void BallCollidedWithLevel(string partName = "");
    public static event BallCollidedWithLevel ballCollidedwithLevel;
    public static void BallCollidedWithLevelEvent(string partName="")      
    { ballCollidedwithLevel(partName); }


    public delegate void BallSpeedUpdate(float value);
    public static event BallSpeedUpdate ballSpeedUpdate;
    public static void BallSpeedUpdateEvent(float value)
    { ballSpeedUpdate(value); }



    public delegate void SliderEnabled();
    public static event SliderEnabled sliderEnabled;
    public static void SliderEnabledEvent()
    { sliderEnabled(); }


    public delegate void GameOver();
    public static event GameOver gameOver;
    public static void GameOverEvent()
    { if (gameOver != null) { gameOver(); } }

    
    
    public delegate void RubyScoreIncreased();
    public static event RubyScoreIncreased rubyScoreIncreased;
    public static void RubyScoreIncreaseEvent()
    { rubyScoreIncreased() ; }
    
    
    public delegate void OnPlayerDead();
    public static event OnPlayerDead onPlayerDead;
    public static void OnPlayerDeadEvent()
    { onPlayerDead();}

    public delegate void OnPlayerRevive();
    public static event OnPlayerRevive onPlayerRevive;
    public static void OnPlayerReviveEvent()
    { if (onPlayerRevive != null) { onPlayerRevive(); } }




    void OnGameOver()
    {
        DoGameOver();
    }


    public void DoExitPressed()
    {
        GlobalData.isInTutorial = false;
        Navigation.Instance.LoadLevel(GlobalData.LVL_MENU);
    }

    /// <summary>
    /// Repeat calls while paused do nothing. A time scale of 0 also stalls WaitForSeconds
    /// coroutines until DoResume.
    /// </summary>
    public void DoPause()
    {
        if (!isPause)
        {
            isPause = true;
            GlobalData.isInPause = true;
            GlobalData.isInGamePlay = true;

            if (statusLayer) { statusLayer.SetActive(false); }
            if (_pause) { _pause.SetActive(true); }

			Time.timeScale = 0f;

        }
    }

    public void OnRetry()
    {
        Navigation.Instance.LoadLevel(lastPlayedLevel);

    }

    public void DoGameOver()
    {
        GlobalData.isInGamePlay = false;
        
        // Tutorial runs reset both scores and return to the menu without saving.
        if (GlobalData.isInTutorial)
        {
            GlobalData.isInTutorial = false;
            ScoreManager.score = 0;
            ScoreManager.highScore = 0;
            
            Navigation.Instance.LoadLevel(GlobalData.LVL_MENU);
        }
        else if (!GlobalData.isGameOver)
        {

            // Saves the high score and the last score, counts the play, then adds the run's
            // cherries to the stored currency.
            ScoreManager.Instance.SaveHighScore();

            wasInGameplay = true;
            BonusCurrency.isNeedToShow = true;
            GlobalData.isInTutorial = false;
            Stat.SetGamePlayCounts();

            GlobalData.GamePassed++;

            ScoreManager.SaveLastScore();
            Stat.SetScore();
            Stat.SetRuby();
            IStore.Give("vc", ScoreManager.cherryScore);

            if (Stat.Instance != null)
            {
                Stat.Instance.StopCountingSeconds();
            }
         
            // Set after all saving, so a second gameOver for the same run takes neither branch.
            GlobalData.isGameOver = true; 

            RateApp.CheckForReviewApp();

            // The ad path does not load Gameover here; the Gameover scene is loaded directly only
            // when a rating prompt is due or ad removal was bought.
            if (!RateApp.isNeedToShow && !IStore.IsPurchased(".removead"))
            {
                if (AdScheme.Instance) { AdScheme.Instance.ShowFullScreenAdIfAppropriate(); }

            }
            else
            {
                Navigation.Instance.LoadLevel("Gameover");
            }

            
            AdService.IS_IN_REVIVAL = false;

        }
        
    }


    public void DoResume()
    {       
        isPause = false;
        GlobalData.isInPause = false;
        if (statusLayer) { statusLayer.SetActive(true); } 
        Time.timeScale = 1f;
        if (_pause) { _pause.SetActive(false); }


    }


    /// <summary>
    /// Do reset all properties and status ,
    /// you need to call this method whenever you do restart game
    /// </summary>
    public void DoReset()
    {
        AnalyticsService.Report("Mazik - Menu");
        GlobalData.isGameOver = false;

        
        // One-shot: the flag is consumed, so each request shows the interstitial once.
        if(showInterstitial)
        {
            showInterstitial = false;
            AdService.ShowInterstitialAd();
        }
        

    }

    public void DoPlay()
    {
        if (!GlobalData.isInTutorial)
        {
            Stat.Instance.CountSeconds();
        }

        AnalyticsService.Report("Mazik - Game Play");
        GlobalData.isInPause = false;
    }

    IEnumerator DoingRevival()
    {
        yield return null;
    }

  }
