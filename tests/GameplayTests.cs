/*
 * Drives whole runs of the Gameplay scene through the Host helper. Host launches the game, feeds
 * taps, keys, clicks and waits as script lines, and reads back objects, PlayerPrefs and the
 * recording fakes for the store, the ad network and Play Games. Every test starts with
 * Host.Launch, and most then call Host.Play. State set before Play, such as the saved best, the
 * games played, owned items and ad flags, shapes the run. Score and cherries set after Play but
 * before DoGameOver are what the game-over path saves. The checks follow a run through climbing
 * and scoring, death and saved counters, revive and rating popups, ads, pause, sound and time
 * counting.
 */
using System;
using System.Linq;
using GooglePlayGames;
using GoogleFadPlugin;
using UnityEngine;
using Xunit;

/// <summary>The gameplay jobs, through the host's Gameplay scene.</summary>
public class GameplayTests
{
    /// <summary>
    /// Finds a section of the level by its object name, such as LevelBlock1, LevelBlock2 or
    /// TempBlock.
    /// </summary>
    static LevelBlock Section(string name) => Host.Get<LevelBlock>(name);

    [Fact]
    public void ATapClimbsOneRowAndTheScoreAndAchievementsFollow()
    {
        Host.Launch();
        Host.Play();
        Host.ClimbTo(1);
        // One climb lifts the player two units above the first lane, compared to three decimal
        // places, and the score text equals the number of rows climbed.
        Assert.Equal(Scenes.FirstLane + 2, Host.Player.transform.position.y, 3);
        Assert.Equal("1", Host.Text("Score"));
        Host.ClimbTo(5);
        Assert.Equal("5", Host.Text("Score"));
        // Reaching five rows reports the five-row achievement at 100, in the text form the fake
        // platform records.
        Assert.Contains("achievement " + GameServices.ACHIEVEMENT_IDS_5 + " 100", PlayGamesPlatform.Reported);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AClimbIntoThePlatformKillsAndTheGameOverSavesTheRun()
    {
        Host.Launch();
        Host.Play();
        Host.ClimbTo(2);
        Host.Run("wait 0.3");
        // The cherry count is set just before death, so the totals saved below come from a score
        // of 2 and three cherries.
        ScoreManager.cherryScore = 3;
        Host.Die();
        // Death shows the explosion and hands the player to physics: the body is no longer
        // kinematic and spins at 300 degrees per second in either direction.
        Assert.True(Host.Active("Explosion"));
        Rigidbody2D body = Host.Player.GetComponent<Rigidbody2D>();
        Assert.False(body.isKinematic);
        Assert.Equal(300, Math.Abs(body.angularVelocity));
        Host.Run("wait 0.8");
        Assert.False(Host.Active("Explosion"));
        // At 0.8 s after death the explosion is gone but nothing has been saved yet; the stats are
        // written within the next half second.
        Assert.Equal(0, PlayerPrefs.GetInt(Stat.GAME_PLAYED));
        Host.Run("wait 0.5");
        Assert.Equal(2, PlayerPrefs.GetInt("key_hs"));
        Assert.Equal(1, PlayerPrefs.GetInt(Stat.GAME_PLAYED));
        Assert.Equal(2, PlayerPrefs.GetInt(Stat.TOTAL_SCORE));
        Assert.Equal(3, PlayerPrefs.GetInt(Stat.TOTAL_RUBY_COLLECTED));
        // The three cherries are also added to the store's vc balance.
        Assert.Equal(3, IStore.GetBalance("vc"));
        // The run ends in the revival popup, titled with the resume message, instead of loading
        // Gameover.
        Assert.Equal(Notification.TYPE.REVIVAL, Notification.Notify.CURRENT_ACTION);
        Assert.True(Host.Active("PopUpCanvas"));
        Assert.Equal(Messages.resume_game, Host.Text("PopUpTitle"));
    }

    [Theory]
    [InlineData(3, 10)]
    [InlineData(12, 12)]
    public void TheBestScoreIsSavedOnlyWhenBeaten(int score, int best)
    {
        Host.Launch();
        PlayerPrefs.SetInt("key_hs", 10);
        Host.Play();
        ScoreManager.score = score;
        ScoreManager.cherryScore = 2;
        // DoGameOver is called directly, so the death animation is skipped.
        Manage.Instance.DoGameOver();
        Assert.Equal(best, PlayerPrefs.GetInt("key_hs"));
        Assert.Equal(score, ScoreManager.GetLastScore());
        // Closing the revival popup leads to Gameover, whose Score, HighScore and CherryScore
        // texts show the run score, the best and the 2 cherries.
        Host.Run("wait 0.5", "click Notification ClosePopUp", "wait 0.7");
        Assert.Equal("Gameover", EngineHost.LoadedScene);
        Assert.Equal(new[] { score.ToString(), best.ToString(), "2" }, new[] { "Score", "HighScore", "CherryScore" }.Select(Host.Text));
    }

    [Fact]
    public void TheTwentiethGameAsksForARatingThenShowsGameover()
    {
        Host.Launch();
        // Nineteen saved games make this run the twentieth once game over counts it.
        PlayerPrefs.SetInt(Stat.GAME_PLAYED, 19);
        Host.Play();
        Manage.Instance.DoGameOver();
        Host.Run("wait 0.5");
        // The rate popup appears over the Gameover scene rather than in its place; submitting it
        // opens the store page for the build id and closes the popup.
        Assert.Equal("Gameover", EngineHost.LoadedScene);
        Assert.Equal(Notification.TYPE.RATE, Notification.Notify.CURRENT_ACTION);
        Assert.Equal(Messages.if_you_like_this_game, Host.Text("PopUpDescription"));
        Host.Run("click Notification Submit", "wait 0.5");
        Assert.Contains("https://play.google.com/store/apps/details?id=" + MoreGames.BUILD_ID, EngineHost.OpenedUrls);
        Assert.False(Host.Active("PopUpCanvas"));
    }

    [Fact]
    public void WithoutAVideoEveryThirdGameAsksForAnInterstitial()
    {
        Host.Launch();
        PlayerPrefs.SetInt("FirstTutorial", 1);
        // With no video the revival offer is skipped, and each game over reaches Gameover within
        // 0.2 s.
        AdNetwork.VideoAvailable = false;
        for (int game = 1; game <= 3; game++)
        {
            // Gameplay is loaded by script each round, and the interstitial count is cumulative,
            // so it reads 0, 0 and then 1 on the third game.
            Host.Run("load Gameplay", "wait 0.5");
            Manage.Instance.DoGameOver();
            Host.Run("wait 0.2");
            Assert.Equal("Gameover", EngineHost.LoadedScene);
            Assert.Equal(game == 3 ? 1 : 0, AdNetwork.Interstitials);
        }
    }

    [Fact]
    public void OwnedAdRemovalLoadsGameoverWithoutAnOffer()
    {
        Host.Launch();
        // Owning the .removead item makes game over load Gameover with no popup and no video.
        IStore.Give(".removead", 1);
        Host.Play();
        Manage.Instance.DoGameOver();
        Host.Run("wait 0.2");
        Assert.Equal("Gameover", EngineHost.LoadedScene);
        Assert.False(Host.Active("PopUpCanvas"));
        Assert.Equal(0, AdNetwork.Videos);
    }

    [Fact]
    public void AWatchedVideoRevivesOnFreshSectionsOnce()
    {
        Host.Launch();
        // The fixed seed makes the section layouts repeatable, so after 25 rows TempBlock sits
        // above zero, which marks an extra gap recorded for the check below.
        EngineHost.SetSeed(3);
        Host.Play();
        Host.ClimbTo(25);
        Host.Run("wait 0.2");
        Host.Die();
        float extraGap = Section("TempBlock").transform.position.y;
        Assert.True(extraGap > 0);
        // Submitting the revival popup after its delay plays the video, and the game comes back
        // paused at time scale 0 with the pause panel up.
        Host.Run("wait 1.5", "click Notification Submit", "wait 0.5");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Active("PausePanel"));
        // After resuming, the player is alive, upright and back on the first lane, and LevelBlock1
        // is back at height 0, so the run goes on over fresh sections.
        Host.Run("click PausePanel DoResume", "wait 2");
        Assert.False(Host.Player.isDead);
        Assert.Equal(0, Host.Player.transform.eulerAngles.z);
        Assert.Equal(Scenes.FirstLane, Host.Player.transform.position.y, 3);
        Assert.Equal(0, Section("LevelBlock1").transform.position.y);
        Host.ClimbTo(62);
        // After 62 rows the player must be more than two rows past the old extra gap.
        Assert.True(Host.Player.transform.position.y > extraGap + 4);
        Host.Run("wait 0.2");
        Host.Die();
        Host.Run("wait 1.5");
        Assert.Equal("Gameover", EngineHost.LoadedScene);
        // The second death goes straight to Gameover, and only one video was ever shown, so the
        // revive is offered once per run.
        Assert.Equal(1, AdNetwork.Videos);
    }

    [Fact]
    public void AStoppedVideoEndsTheRun()
    {
        Host.Launch();
        // The video is reported as not watched, so submitting turns the popup into the revival
        // error with the stopped-by-user text, and closing it ends the run.
        AdNetwork.VideoWatched = false;
        Host.Play();
        Manage.Instance.DoGameOver();
        Host.Run("wait 0.1", "click Notification Submit", "wait 0.5");
        Assert.Equal(Notification.TYPE.ERROR_REVIVAL, Notification.Notify.CURRENT_ACTION);
        Assert.Equal(Messages.video_stopped_by_user, Host.Text("PopUpDescription"));
        Host.Run("click Notification ClosePopUp", "wait 0.7");
        Assert.Equal("Gameover", EngineHost.LoadedScene);
    }

    [Fact]
    public void TheFirstLaunchPlaysTheTutorialWhichStopsAtEachHintAndNeverDies()
    {
        Host.Launch();
        // On a first launch the menu's play button starts the tutorial, with TutoBlock1 active
        // instead of LevelBlock1 and the tutorial text shown.
        Host.Run("click PlayButton PlayButtonPressedEvent", "wait 1.5");
        Assert.True(GlobalData.isInTutorial);
        Assert.True(Host.Active("TutoBlock1"));
        Assert.False(Host.Active("LevelBlock1"));
        Assert.True(Host.Active("TutorialText"));
        // Host.Until steps frames until Manage.timeStop is set, which is when the player halts at
        // a hint.
        Host.Until(() => Manage.timeStop);
        Vector3 stopped = Host.Player.transform.position;
        Host.Run("wait 1");
        // A second later the player has not moved and the tap hint is up; a tap then climbs
        // exactly two units and hides it.
        Assert.Equal(stopped, Host.Player.transform.position);
        Assert.True(Host.Active("TapHint"));
        Host.Run("tap", "wait 0.5");
        Assert.Equal(stopped.y + 2, Host.Player.transform.position.y, 3);
        Assert.False(Host.Active("TapHint"));
        Host.Run("key Space", "wait 3");
        // The tutorial never kills the player, even after a Space press and three more seconds.
        Assert.False(Host.Player.isDead);
        // Game over from the tutorial returns to Menu and counts no game, and the next Play is no
        // longer a tutorial.
        Manage.Instance.DoGameOver();
        Host.Run("wait 0.2");
        Assert.Equal("Menu", EngineHost.LoadedScene);
        Assert.Equal(0, PlayerPrefs.GetInt(Stat.GAME_PLAYED));
        Host.Play();
        Assert.False(GlobalData.isInTutorial);
    }

    [Fact]
    public void EscapePausesResumeGoesOnExitReturnsAndRetryReplays()
    {
        Host.Launch();
        Host.Play();
        // Escape pauses: time scale drops to 0, the pause panel shows, and a second of waiting
        // leaves the player where it was.
        Host.Run("key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Active("PausePanel"));
        Vector3 paused = Host.Player.transform.position;
        Host.Run("wait 1");
        Assert.Equal(paused, Host.Player.transform.position);
        Host.Run("click PausePanel DoResume", "wait 0.2");
        // Resume restores time scale 1, and the player moves again.
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(paused, Host.Player.transform.position);
        // The old Manage is kept so the retry check can see it destroyed; Unity's overloaded
        // equality makes a destroyed object compare equal to null while a new Manage.Instance
        // exists.
        Manage played = Manage.Instance;
        Host.Run("click Manage OnRetry", "wait 0.2");
        Assert.Equal("Gameplay", EngineHost.LoadedScene);
        Assert.True(played == null && Manage.Instance != null);
        Host.Run("key Escape", "click PausePanel ExitPressed", "wait 0.2");
        // Exiting from the pause panel loads Gameover and must put the time scale back to 1 after
        // the pause set it to 0.
        Assert.Equal("Gameover", EngineHost.LoadedScene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheSoundToggleSwitchesEffectsAndMusic()
    {
        Host.Launch();
        Host.Play();
        // The two sources are taken before toggling, so the same objects are checked throughout.
        AudioSource music = SoundManager.Instance.bgSound, shoot = SoundManager.Instance.shootSound;
        Assert.True(music.isPlaying);
        Host.Run("key Escape", "click PausePanel ToggleAudio");
        // Toggling off saves isSound as 0, stops the music and shows SoundOff, and a later climb
        // plays no shoot sound.
        Assert.Equal(0, PlayerPrefs.GetInt("isSound"));
        Assert.False(music.isPlaying);
        Assert.True(Host.Active("SoundOff"));
        Host.Run("click PausePanel DoResume");
        Host.ClimbTo(1);
        Assert.False(shoot.isPlaying);
        Host.Run("key Escape", "click PausePanel ToggleAudio");
        // Toggling again restarts the music and shows SoundOn.
        Assert.True(music.isPlaying);
        Assert.True(Host.Active("SoundOn"));
    }

    [Fact]
    public void TimeSpentCountsWhilePlayingAndStopsOnTheMenu()
    {
        Host.Launch();
        Host.Play();
        // The first half second passes before the baseline is read.
        Host.Run("wait 0.5");
        int start = PlayerPrefs.GetInt(Stat.TIME_SPENT);
        Host.Run("wait 3");
        // Three seconds of play add 2 or 3 whole seconds, depending on where the count ticks
        // relative to the waits.
        Assert.InRange(PlayerPrefs.GetInt(Stat.TIME_SPENT), start + 2, start + 3);
        Host.Run("click Navigation LoadLevel Menu", "wait 0.2");
        int stopped = PlayerPrefs.GetInt(Stat.TIME_SPENT);
        Host.Run("wait 3");
        Assert.Equal("Menu", EngineHost.LoadedScene);
        // Once the game is on the Menu, the counter keeps its value through three more seconds.
        Assert.Equal(stopped, PlayerPrefs.GetInt(Stat.TIME_SPENT));
    }
}
