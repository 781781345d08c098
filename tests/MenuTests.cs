/*
 * Covers the Menu scene and the pages reached from it: launch setup, the play transition, stats,
 * the character shop and random unlock, and the bonus-currency offers. It also covers the Facebook
 * and settings panels, Play Games leaderboards, localisation, the more-games list, popups and
 * navigation. Each test starts through Host. Host.Relaunch restarts the game, optionally with a
 * setup action, and saved prefs, store balances and files carry over, so several tests check that
 * a choice survives a restart. The store, ad network, Facebook, Play Games and share API fakes
 * record each request, so the tests can check what was asked of them.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using GooglePlayGames;
using GoogleFadPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu and its pages, through the host's scenes.</summary>
public class MenuTests
{
    [Fact]
    public void LaunchStartsLanguageMusicCharacterIconsMoreGamesAndSignIn()
    {
        Host.Launch();
        Host.Run("wait 0.2");
        // A first launch picks English, turns sound on, sets 60 frames per second and starts the
        // music.
        Assert.Equal("English", PlayerPrefs.GetString("LOCALIZE_KEY"));
        Assert.Equal(1, PlayerPrefs.GetInt("isSound"));
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(SoundManager.Instance.bgSound.isPlaying);
        // char0 is the starting character. Its level colour, made fully opaque, and its item
        // sprite become Manage's, and it shows unlocked and selected while char1 stays locked.
        Assert.Equal("char0", PlayerPrefs.GetString(PlayerPurchaseManager.KEY_PLAYER));
        PlayerInfo char0 = Host.Get<PlayerInfo>("char0");
        Assert.Equal(new Color(char0.levelColor.r, char0.levelColor.g, char0.levelColor.b, 1), Manage.levelColor);
        Assert.Same(char0.itemImage.GetComponent<Image>().sprite, Manage.currSprite);
        Assert.False(char0.lockedItemImage.activeSelf);
        Assert.Same(char0.selectedSprite, char0.bg.sprite);
        Assert.True(Host.Get<PlayerInfo>("char1").lockedItemImage.activeSelf);
        // With nothing given yet, none of the three reward buttons shows.
        Assert.False(Host.Active("FreeButton") || Host.Active("WatchAdButton") || Host.Active("UnlockCharacterButton"));
        // Launch writes the bundled more-games list and its images under Host.Data and signs in to
        // Play Games.
        Assert.True(File.Exists(Path.Combine(Host.Data, "_MoreGames", "games.json")));
        Assert.True(File.Exists(Path.Combine(Host.Data, "_MoreGames", "_ActiveDir", "blockhopper.png")));
        Assert.True(Social.localUser.authenticated);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ThePlayButtonSlidesTheMenuOutCountsTimeAndLoadsTheGame()
    {
        Host.Launch();
        // Start positions are kept to measure the slide: Bar1 ends 1200 further right and Title
        // 700 further left.
        Transform bar1 = EngineHost.Find("Bar1").transform, title = EngineHost.Find("Title").transform;
        Vector3 bar1Start = bar1.localPosition, titleStart = title.localPosition;
        Host.Run("click PlayButton PlayButtonPressedEvent", "wait 0.3");
        // At 0.3 s the character panel and the incentive group are hidden. By 0.6 s one second of
        // play time is counted, and by 0.9 s Gameplay is loaded and the analytics event is logged.
        Assert.False(Host.Active("CharacterPanel") || Host.Active("IncentiveService"));
        Host.Run("wait 0.3");
        Assert.Equal(1, PlayerPrefs.GetInt(Stat.TIME_SPENT));
        Host.Run("wait 0.3");
        Assert.Equal("Gameplay", EngineHost.LoadedScene);
        Assert.Equal(bar1Start.x + 1200, bar1.localPosition.x, 1);
        Assert.Equal(titleStart.x - 700, title.localPosition.x, 1);
        Assert.Contains("Mazik - Game Play", AnalyticsService.Events);
    }

    /// <summary>
    /// Average is total score over games, as a whole number: 250 / 3 shows 83, 250 / 2 shows 125,
    /// and 0 games shows 0. Time spent leaves out leading zero units: 3725 s is 1h 2m 5s, 125 s is
    /// 2m 5s and 59 s is 59s.
    /// </summary>
    [Theory]
    [InlineData(3, 3725, "83", "1h 2m 5s")]
    [InlineData(0, 125, "0", "2m 5s")]
    [InlineData(2, 59, "125", "59s")]
    public void TheStatsPageShowsTheSavedCounters(int games, int seconds, string average, string spent)
    {
        Host.Launch();
        PlayerPrefs.SetInt("key_hs", 42);
        PlayerPrefs.SetInt(Stat.GAME_PLAYED, games);
        PlayerPrefs.SetInt(Stat.TOTAL_SCORE, 250);
        PlayerPrefs.SetInt(Stat.TIME_SPENT, seconds);
        Host.Run("click Navigation LoadLevel STAT", "wait 0.2");
        Assert.Equal("Stat", EngineHost.LoadedScene);
        Assert.Equal(new[] { "42", games.ToString(), "250", average, spent }, new[] { "BestScore", "GamePlayed", "TotalScore", "Average", "TimeSpent" }.Select(Host.Text));
    }

    [Fact]
    public void TheShopSelectsOwnedCharactersBuysWithEnoughVcAndShakesWithout()
    {
        Host.Launch();
        Host.Run("click Navigation LoadLevel PURCHASE", "wait 0.2");
        PlayerInfo char0 = Host.Get<PlayerInfo>("char0"), char1 = Host.Get<PlayerInfo>("char1");
        // A locked character shows its lock and price and hides its image.
        Assert.True(char1.lockedItemImage.activeSelf && char1.price.activeSelf && !char1.itemImage.activeSelf);
        // Selecting it with no vc plays the fail sound, plays the CharacterPanel animation once
        // and keeps char0 selected.
        Host.Run("click char1 Select");
        Assert.True(SoundManager.Instance.charFail.isPlaying);
        Assert.Equal(1, Host.Get<Animation>("CharacterPanel").playCount);
        Assert.Equal("char0", PlayerPrefs.GetString(PlayerPurchaseManager.KEY_PLAYER));
        // With 150 vc the same click buys char1 for 100, leaving 50. It unlocks and selects char1
        // and deselects char0.
        IStore.Give("vc", 150);
        Host.Run("click char1 Select");
        Assert.Equal(50, IStore.GetBalance("vc"));
        Assert.True(IStore.IsPurchased("char1"));
        Assert.True(!char1.lockedItemImage.activeSelf && !char1.price.activeSelf && char1.itemImage.activeSelf);
        Assert.True(SoundManager.Instance.charUnlock.isPlaying);
        Assert.Same(char1.selectedSprite, char1.bg.sprite);
        Assert.Same(char0.deslectedSprite, char0.bg.sprite);
        // Switching between owned characters costs nothing, and char1 with its level colour is
        // still chosen after a relaunch.
        Host.Run("click char0 Select", "click char1 Select");
        Assert.Equal(50, IStore.GetBalance("vc"));
        Host.Relaunch();
        Assert.Equal("char1", PlayerPrefs.GetString(PlayerPurchaseManager.KEY_PLAYER));
        Assert.Equal(new Color(char1.levelColor.r, char1.levelColor.g, char1.levelColor.b, 1), Manage.levelColor);
    }

    [Fact]
    public void WithAHundredVcTheMenuUnlocksARandomCharacter()
    {
        Host.Launch();
        // Exactly 100 vc given before a relaunch makes the menu show the unlock button.
        IStore.Give("vc", 100);
        Host.Relaunch();
        Host.Run("wait 0.1");
        Assert.True(Host.Active("UnlockCharacterButton"));
        // The unlock spends all 100 and picks a character other than char0. It buys and selects
        // that character, shows the success panel with its sprite and hides the button.
        Host.Run("click PlayerPurchaseManager UnlockRandomCharacter");
        PlayerInfo unlocked = GlobalData.lastUnlockedPlayerInfo;
        Assert.NotEqual("char0", unlocked.name);
        Assert.True(IStore.IsPurchased(unlocked.name));
        Assert.Equal(0, IStore.GetBalance("vc"));
        Assert.Equal(unlocked.name, PlayerPrefs.GetString(PlayerPurchaseManager.KEY_PLAYER));
        Assert.True(Host.Active("CharacterUnlockSuccess") && !Host.Active("UnlockCharacterButton"));
        Assert.Same(unlocked.itemImage.GetComponent<Image>().sprite, Host.Get<Image>("CharacterImage").sprite);
    }

    [Fact]
    public void AfterAGameTheBonusGivesEightyThenAVideoBonusAndLaterTheDailyOffer()
    {
        Host.Launch();
        // With no video, the first game over offers the free bonus. Claiming it gives 80 vc, shows
        // SuccessButton80 with the bonus sound, and puts the daily offer off.
        AdNetwork.VideoAvailable = false;
        Host.Play();
        Manage.Instance.DoGameOver();
        Host.Run("wait 0.2");
        Assert.Equal("Gameover", EngineHost.LoadedScene);
        Assert.True(Host.Active("FreeButton"));
        Host.Run("click BonusCurrency ShowCelebration");
        Assert.Equal(80, IStore.GetBalance("vc"));
        Assert.True(Host.Active("SuccessButton80") && !Host.Active("FreeButton"));
        Assert.True(SoundManager.Instance.bonusPoint.isPlaying);
        Assert.False(BonusCurrency.CheckToShowDailyOffer());

        // On the next game, while no video is available, no bonus button shows at all.
        Host.Relaunch(() => AdNetwork.VideoAvailable = false);
        Host.Play();
        Manage.Instance.DoGameOver();
        Host.Run("wait 0.2");
        Assert.False(Host.Active("FreeButton") || Host.Active("WatchAdButton") || Host.Active("SuccessButton") || Host.Active("SuccessButton80"));

        // Once a video is available the watch-ad button appears, and a watched video adds 25,
        // taking 80 to 105, and shows SuccessButton.
        AdNetwork.VideoAvailable = true;
        BonusCurrency.Instance.ShowIncentiveIcons();
        Assert.True(Host.Active("WatchAdButton") && !Host.Active("FreeButton"));
        Host.Run("click Services ShowVideoAd INCENTIVE_BONUS");
        Assert.Equal(105, IStore.GetBalance("vc"));
        Assert.True(Host.Active("SuccessButton") && !Host.Active("WatchAdButton"));
        // A video not watched to the end opens the error popup with the incentive stopped text.
        AdNetwork.VideoWatched = false;
        Host.Run("click Services ShowVideoAd INCENTIVE_BONUS", "wait 0.5");
        Assert.Equal(Notification.TYPE.ERROR, Notification.Notify.CURRENT_ACTION);
        Assert.Equal(Messages.video_stopped_by_user_in_incentive_bonus, Host.Text("PopUpDescription"));

        // The daily offer time is saved seven hours back, as year_month_day_hour_minute_second,
        // which brings the free button back. Claiming it adds 25 to reach 130, and the watch-ad
        // button returns.
        DateTime earlier = DateTime.Now.AddHours(-7);
        PlayerPrefs.SetString(BonusCurrency.DAILY_OFFER_TIME, string.Join("_", earlier.Year, earlier.Month, earlier.Day, earlier.Hour, earlier.Minute, earlier.Second));
        BonusCurrency.Instance.ShowIncentiveIcons();
        Assert.True(Host.Active("FreeButton") && !Host.Active("WatchAdButton"));
        Host.Run("click BonusCurrency ShowCelebration");
        Assert.Equal(130, IStore.GetBalance("vc"));
        BonusCurrency.Instance.ShowIncentiveIcons();
        Assert.True(Host.Active("WatchAdButton") && !Host.Active("FreeButton"));
    }

    [Fact]
    public void TheFacebookAndSettingsPanelsSlideAndAreNeverBothOpen()
    {
        Host.Launch();
        Transform facebook = EngineHost.Find("FBOption").transform, settings = EngineHost.Find("SettingsOption").transform;
        // Opening the Facebook panel slides it to x -45 and shows like, share and invite. Opening
        // settings slides that panel to 0 and pushes the Facebook panel back to -400, and closing
        // settings returns it to 200.
        Host.Run("click BonusCurrency ToggleFBOption", "wait 1");
        Assert.Equal(-45, facebook.localPosition.x, 0);
        Assert.True(Host.Active("LikeButton") && Host.Active("ShareButton") && Host.Active("InviteButton"));
        Host.Run("click BonusCurrency ToggleSettingsOption", "wait 1.2");
        Assert.Equal(0, settings.localPosition.x, 0);
        Assert.Equal(-400, facebook.localPosition.x, 0);
        Assert.True(Host.Active("Music") && Host.Active("LanguageButton"));
        Host.Run("click BonusCurrency ToggleSettingsOption", "wait 1.2");
        Assert.Equal(200, settings.localPosition.x, 0);
    }

    [Fact]
    public void LikeShareAndInviteAreRecordedWhenDoneAndTheirButtonsDimmed()
    {
        Host.Launch();
        // Reads the alpha of the Image child of the named button.
        Func<string, float> alpha = button => EngineHost.Find(button, false).transform.Find("Image").GetComponent<Image>().color.a;
        // The Services share reports success in the output. A cancelled invite and a share
        // answered with an error are still sent, three in all, but neither is recorded, so the
        // share button keeps full alpha.
        Host.Run("click Services ShareOnFacebook");
        Assert.Contains("ShareOnFacebook answered True", EngineHost.Output);
        FB.AnswerCancelled = true;
        Host.Run("click BonusCurrency InviteOnFacebook");
        FB.AnswerCancelled = false;
        FB.AnswerError = "refused";
        Host.Run("click BonusCurrency ShareOnFacebook");
        Assert.Equal(3, FB.Shared.Count);
        Assert.False(BonusCurrency.IsAlreadyDone(BonusCurrency.FB_INVITED) || BonusCurrency.IsAlreadyDone(BonusCurrency.FB_SHARED));
        Assert.Equal(1, alpha("ShareButton"));
        FB.AnswerError = null;
        // A successful share and like are recorded and dim their buttons to alpha 100/255 while
        // invite stays at 1; the like opens the app link, the only url opened.
        Host.Run("click BonusCurrency ShareOnFacebook", "click BonusCurrency LikeOnFacebook");
        Assert.True(BonusCurrency.IsAlreadyDone(BonusCurrency.FB_SHARED) && BonusCurrency.IsAlreadyDone(BonusCurrency.FB_LIKED));
        Assert.Equal(new[] { 100 / 255f, 100 / 255f, 1 }, new[] { "ShareButton", "LikeButton", "InviteButton" }.Select(alpha));
        Assert.Equal("https://fb.me/APP_LINK_ID", EngineHost.OpenedUrls.Single());
        // The native share records the title, the message and a 720x1280 size.
        Host.Run("click Services Share Title Message", "wait 0.1");
        Assert.Equal(new[] { "Title | Message | 720x1280" }, Services.API.ShareAPI.Shared);
    }

    [Fact]
    public void LeaderboardsNeedASignInAndALogOutStopsTheSilentOne()
    {
        Host.Launch();
        // Signed in from launch, the leaderboard and achievements open directly, and a score of 0
        // is not reported.
        Host.Run("click Services ShowLeaderBoard", "click Services ShowAchievement");
        Assert.Equal(new[] { "leaderboard", "achievements" }, PlayGamesPlatform.Shown);
        SocialService.SetScore(0);
        Assert.Empty(PlayGamesPlatform.Reported);
        // After a log out, a relaunch whose sign-in fails stays signed out. The leaderboard then
        // shows the network error popup and opens nothing.
        Host.Run("click Services LogOut");
        Assert.False(Social.localUser.authenticated);
        Host.Relaunch(() => PlayGamesPlatform.SignInFails = true);
        Assert.False(Social.localUser.authenticated);
        Host.Run("wait 0.1", "click Services ShowLeaderBoard", "wait 0.5");
        Assert.Equal(Notification.TYPE.ERROR, Notification.Notify.CURRENT_ACTION);
        Assert.Equal(Messages.there_was_a_problem_connection_to_the_network, Host.Text("PopUpDescription"));
        Assert.Empty(PlayGamesPlatform.Shown);
        // Once sign-in works again, asking for achievements signs in and opens them.
        PlayGamesPlatform.SignInFails = false;
        Host.Run("click Services ShowAchievement");
        Assert.Equal(new[] { "achievements" }, PlayGamesPlatform.Shown);
    }

    [Fact]
    public void TheDeviceLanguageIsUsedWhenListedAndAChangeIsKept()
    {
        // A listed device language is used at launch, so French gives MOYENNE for avg, while an
        // unlisted one such as Czech falls back to English.
        Host.Launch(SystemLanguage.French);
        Assert.Equal("MOYENNE", Localize.Instance.GetTextValue("avg"));
        Host.Launch(SystemLanguage.Czech);
        Assert.Equal("English", Localize.currentLanguage);
        // Changing to German relabels the Language scene and the popup's confirm button.
        Host.Run("click Services ChangeLanguage German", "load Language", "wait 0.1");
        Assert.Equal("SPRACHE", Host.Text("language"));
        Notification.Notify.OpenPopUp("", "", Notification.TYPE.RATE);
        Assert.Equal("JA", Host.Text("ConfirmText"));
        // An unknown key gives the empty string, and a UILocalization with no matching key leaves
        // its text unchanged.
        Assert.Equal(string.Empty, Localize.Instance.GetTextValue("no_such_key"));
        var unknown = new GameObject("no_such_key");
        unknown.AddComponent<Text>().text = "kept";
        unknown.AddComponent<UILocalization>();
        Host.Run("wait 0.1");
        Assert.Equal("kept", Host.Text("no_such_key"));
        // German is still chosen after a relaunch, and GetTextWithVariableKey gives the same value
        // as GetTextValue for a plain key.
        Host.Relaunch();
        Assert.Equal("Punkte", Localize.Instance.GetTextValue("score"));
        Assert.Equal("Punkte", Localize.Instance.GetTextWithVariableKey("score"));
        // A copy of the German file with CRLF line ends is written, loaded and deleted, and it
        // still yields Punkte, so the carriage return does not stay in values.
        string crlf = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "GermanCrLf.txt");
        File.WriteAllText(crlf, Resources.Load<TextAsset>("Languages/German").text.Replace("\n", "\r\n"));
        Localize.Instance.ChangeLanguage("GermanCrLf");
        File.Delete(crlf);
        Assert.Equal("Punkte", Localize.Instance.GetTextValue("score"));
        // Every language in Localize.Languages must define video_stopped_by_user.
        foreach (string language in Enum.GetNames(typeof(Localize.Languages)))
        {
            Localize.Instance.ChangeLanguage(language);
            Assert.NotEqual(string.Empty, Localize.Instance.GetTextValue("video_stopped_by_user"));
        }
    }

    [Fact]
    public void MoreGamesCachesTheBundledListThenFetchesTheRemoteOne()
    {
        Host.Launch();
        // With no server reachable, the page shows three tiles from the bundled list, none for
        // this game's own build id, each with a 64-pixel image; opening the first opens its url.
        Host.Run("click Navigation LoadLevel MORE", "wait 0.2");
        GamesCell[] tiles = EngineHost.FindAll<GamesCell>().Where(c => c.gameObject.activeInHierarchy).ToArray();
        Assert.Equal(3, tiles.Length);
        Assert.DoesNotContain(tiles, t => t.url.Contains(MoreGames.BUILD_ID));
        Assert.All(tiles, t => Assert.Equal(64, t.image.texture.width));
        Host.Run("click GameCell(Clone) Open");
        Assert.Equal(tiles[0].url, EngineHost.OpenedUrls.Single());

        // A copy of the server files, minus one image, is served locally, and the list url's host
        // is mapped to it on each relaunch.
        string remote = Path.Combine(Host.Data, "remote");
        CopyFolder(Path.Combine(AppContext.BaseDirectory, "MoreGamesServer"), remote);
        File.Delete(Path.Combine(remote, "common", "images", "roperunner.png"));
        using (MoreGamesServer server = MoreGamesServer.Start(remote))
        {
            Host.Relaunch(() => EngineHost.HostMap[new Uri(APIUrl.MORE_GAMES_URL).Host] = server.Address);
            Host.Run("wait 0.1");
            // The cached list is measured by its '[' characters: 5 while the image is missing, and
            // 6 after it is restored and fetched again.
            Assert.Equal(5, JSON("games.json").Count(c => c == '['));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "MoreGamesServer", "common", "images", "roperunner.png"), Path.Combine(remote, "common", "images", "roperunner.png"));
            Host.Relaunch(() => EngineHost.HostMap[new Uri(APIUrl.MORE_GAMES_URL).Host] = server.Address);
            Host.Run("wait 0.1");
        }
        // After the server stops, the cached list remains, and four tiles now show 96-pixel
        // images.
        Assert.Equal(6, JSON("games.json").Count(c => c == '['));
        Host.Run("click Navigation LoadLevel MORE", "wait 0.2");
        Assert.Equal(4, EngineHost.FindAll<GamesCell>().Count(c => c.gameObject.activeInHierarchy && c.image.texture.width == 96));
    }

    /// <summary>
    /// Reads a file from the more-games cache under Host.Data.
    /// </summary>
    static string JSON(string file) => File.ReadAllText(Path.Combine(Host.Data, "_MoreGames", file));

    /// <summary>
    /// Copies every file under from into to, keeping relative paths and creating subfolders;
    /// File.Copy throws if a target already exists.
    /// </summary>
    static void CopyFolder(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    [Fact]
    public void EachPopupSetsItsButtonsAndImageAndClosingHidesIt()
    {
        Host.Launch();
        Host.Run("wait 0.1");
        // The expected image for each popup type, indexed by the type's number. ErrorImage appears
        // twice, and Distinct ensures it is checked only once among the active images.
        string[] images = { "ErrorImage", "SuccessImage", "RateImage", "RevivalImage", "ErrorImage", "PauseImage", "FacebookImage" };
        foreach (Notification.TYPE type in Enum.GetValues(typeof(Notification.TYPE)))
        {
            Notification.Notify.OpenPopUp("Title", "Text", type);
            Host.Run("wait 0.5");
            // RATE and REVIVAL get confirm and decline, and every other type gets the single
            // acknowledge button.
            bool twoButtons = type == Notification.TYPE.RATE || type == Notification.TYPE.REVIVAL;
            Assert.Equal(new[] { twoButtons, twoButtons, !twoButtons }, new[] { "ConfirmButton", "DeclineButton", "AcknowledgeButton" }.Select(Host.Active));
            Assert.Equal(new[] { images[(int)type] }, images.Distinct().Where(Host.Active));
            Assert.Equal("Title", Host.Text("PopUpTitle"));
            Notification.Notify.ClosePopUp(closed => { });
            Host.Run("wait 0.5");
            Assert.False(Host.Active("PopUpCanvas"));
        }
        // A PAUSE popup submitted during a pause resumes at time scale 1 and closes.
        Notification.Notify.OpenPopUp("Paused", "", Notification.TYPE.PAUSE);
        Manage.Instance.DoPause();
        Host.Run("click Notification Submit", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Host.Active("PopUpCanvas"));
        bool shown = false;
        // The progress bar's callback reports true once it is shown and its spinner has turned.
        // Hiding it leaves the notification panel transparent and the progress panel opaque.
        Notification.Notify.ShowProgressBar(done => shown = done);
        Host.Run("wait 0.5");
        Assert.True(shown && Host.Active("ProgressBar"));
        Assert.NotEqual(0, EngineHost.Find("ProgressBarLoading").transform.eulerAngles.z);
        Notification.Notify.HideProgressBar();
        Host.Run("wait 0.5");
        Assert.False(Host.Active("ProgressBar") || Host.Active("PopUpCanvas"));
        Assert.True(Notification.Notify.NotificationPanel.color.a <= 0);
        Assert.Equal(1, Notification.Notify.UIProgressBarPanel.color.a);
    }

    [Fact]
    public void NavigationFadesLoadsOnceAndBackGoesToTheMenuThenQuits()
    {
        Host.Launch();
        // After a second the loading panel has faded to clear.
        Host.Run("wait 1");
        Image panel = Host.Get<Image>("LoadingPanel");
        Assert.Equal(0, panel.color.a);
        // Two loads asked for together start one fade, and only the first, Stat, is loaded.
        Host.Run("click Navigation LoadLevel Stat", "click Navigation LoadLevel More", "wait 0.03");
        Assert.True(panel.color.a > 0);
        Host.Run("wait 0.2");
        Assert.Equal("Stat", EngineHost.LoadedScene);
        // Escape on a page returns to Menu, and Escape on Menu asks to quit.
        Host.Run("key Escape", "wait 0.2");
        Assert.Equal("Menu", EngineHost.LoadedScene);
        Assert.False(EngineHost.QuitRequested);
        Host.Run("key Escape");
        Assert.True(EngineHost.QuitRequested);
        Host.Play();
        // Leaving the app during play pauses it.
        Host.Run("leave");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Active("PausePanel"));
    }
}
