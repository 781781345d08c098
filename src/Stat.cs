/*
 * Keeps lifetime statistics in PlayerPrefs: games played, summed score, rubies and seconds of
 * play, and formats them as strings for display. The first instance becomes Instance and survives
 * scene loads; a later one stops its own counting. While counting is on and no tutorial is
 * running, Update adds one stored second for every second of frame time. The static setters read a
 * stored number, add to it and write it back, so each call adds once.
 */
using UnityEngine;
using System;

public class Stat : MonoBehaviour {

    public const string TOTAL_SCORE = "stat_TotalScore";
    public const string GAME_PLAYED = "stat_GamePlayed";
    public const string TIME_SPENT = "stat_TimeSpent";
    public const string TOTAL_RUBY_COLLECTED = "stat_RubyCollected";

    public static Stat Instance = null;

    /// <summary>
    /// Set by CountSeconds and cleared by StopCountingSeconds. Update only counts while it is true.
    /// </summary>
    bool startCounting;
    float timer = 0f;

    public bool countingSeconds;

    void Awake()
    {
       
    }

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);

        } else
        {
            // A duplicate stops its own counting but stays in the scene.
            StopCountingSeconds();
        }
    }

    /// <summary>
    /// When IStore reports a zero balance for "vc", records 1000 rubies in the stat and gives 1000
    /// through IStore.
    /// </summary>
    void GiveFreeRuby()
    {
        if (IStore.GetBalance("vc")== 0)
        {
            PlayerPrefs.SetInt(Stat.TOTAL_RUBY_COLLECTED, 1000);
            IStore.Give("vc", 1000);
        }
    }

    public static void SetGamePlayCounts()
    {
        int gamePlayed = PlayerPrefs.GetInt(Stat.GAME_PLAYED);
        gamePlayed++;
        PlayerPrefs.SetInt(Stat.GAME_PLAYED, gamePlayed);
    }

    public static void SetScore()
    {
        int totalScore = PlayerPrefs.GetInt(Stat.TOTAL_SCORE);
        // Adds the current ScoreManager.score, so calling this twice for one game counts that
        // score twice.
        PlayerPrefs.SetInt(Stat.TOTAL_SCORE, totalScore + ScoreManager.score);
    }

    public static void SetRuby()
    {
        int cherryCollected = PlayerPrefs.GetInt(TOTAL_RUBY_COLLECTED);
        PlayerPrefs.SetInt(TOTAL_RUBY_COLLECTED, cherryCollected + ScoreManager.cherryScore);
    }

    public static int GetRubyScore()
    {
        return PlayerPrefs.GetInt(TOTAL_RUBY_COLLECTED);
    }

    void Update()
    {
        if (startCounting == false)
        {
            return;
        }

        if (GlobalData.isInTutorial == true)
        {
            return;
        }

        timer += Time.deltaTime;
   
        // Resetting to 0 drops any time over 1 s: a timer of 1.016 goes to 0, so the stored total
        // can fall slightly behind real time.
        if (timer >= 1f)
        {
            int seconds = PlayerPrefs.GetInt(Stat.TIME_SPENT);
            seconds++;
            PlayerPrefs.SetInt(Stat.TIME_SPENT, seconds);
            timer = 0f;
        }
        
    }

    /// <summary>
    /// Adds one second right away, on top of the seconds Update counts afterward.
    /// </summary>
    public void CountSeconds()
    {
        if (GlobalData.isInTutorial == true)
        {
            return;
        }

        startCounting = true;
        int seconds = PlayerPrefs.GetInt(Stat.TIME_SPENT);
        seconds++;
        PlayerPrefs.SetInt(Stat.TIME_SPENT, seconds);   

    }

   public void StopCountingSeconds()
    {

        startCounting = false;
        // CancelInvoke also stops any Invoke calls pending on this component.
        CancelInvoke();
    }

    public static TimeSpan GetTotalTime()
    {
        return TimeSpan.FromSeconds(PlayerPrefs.GetInt(Stat.TIME_SPENT));
     
    }

    public static string GetTotalGamePlayed()
    {
        return PlayerPrefs.GetInt(Stat.GAME_PLAYED).ToString();
    }

    public static string GetBestScore()
    {
        return PlayerPrefs.GetInt("key_hs").ToString();
    }

    public static string GetTotalScore()
    {
        return  PlayerPrefs.GetInt(Stat.TOTAL_SCORE).ToString();
    }

    /// <summary>
    /// Uses integer division, so 250 over 3 games gives "83". Zero games raise
    /// DivideByZeroException, which is caught and gives "0".
    /// </summary>
    public static string GetAVG()
    {
        try
        {
            int avg = PlayerPrefs.GetInt(Stat.TOTAL_SCORE) / PlayerPrefs.GetInt(Stat.GAME_PLAYED);
            return avg.ToString();
        }
        catch (DivideByZeroException)
        {
            return 0 + string.Empty;
        }
       
        
    }

    /// <summary>
    /// 3725 s gives "1h 2m 5s", 125 s gives "2m 5s" and 59 s gives "59s". Hours come from truncated
    /// TotalHours, so 26 hours shows as "26h", not as days.
    /// </summary>
    public static string GetTimeSpent()
    {
        if(Stat.GetTotalTime().TotalHours >= 1)
        {
            return (int)Stat.GetTotalTime().TotalHours + "h " + Stat.GetTotalTime().Minutes + "m " + Stat.GetTotalTime().Seconds + "s";
        }

        if(Stat.GetTotalTime().Minutes >= 1)
        {
            if(Stat.GetTotalTime().Hours < 1)
            {
                return Stat.GetTotalTime().Minutes + "m " + Stat.GetTotalTime().Seconds + "s";
            }
        }

        return Stat.GetTotalTime().Seconds + "s";
    }

    internal class Ins
    {
    }
}
