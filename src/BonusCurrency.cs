/*
 * Drives the bonus-currency menu: it picks which bonus icon to show, pays out "vc" through IStore,
 * tracks the one-time Facebook actions and slides the Facebook and settings panels. All lasting
 * state lives in PlayerPrefs: the first-bonus flag, the three Facebook flags as 1/0 ints, and the
 * last daily-offer claim as a local-time string. CheckToShowDailyOffer compares that string with
 * the current time. Start hides the sub-buttons, dims finished Facebook actions, then shows or
 * hides the bonus icons from the static isNeedToShow flag, which the celebrations clear.
 * UnlockCharacter spends 100 "vc" on a character and copies its look into Manage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class BonusCurrency : MonoBehaviour
{
    /// <summary>
    /// Assigned only while null, so the first instance to wake keeps it and later instances leave
    /// it unchanged.
    /// </summary>
    public static BonusCurrency Instance;

    public GameObject watchAdButton;
    public GameObject successButton;
    public GameObject successButton80;
    public GameObject freeButton;
    public GameObject likeButton;
    public GameObject shareButton;
    public GameObject inviteButton;
    public GameObject characterUnlockSuccess;
    public GameObject unlockCharacterButton;
    public Image characterImage;
    public ParticleSystem characterUnclockSuccesParticle;
    public GameObject language;
    public GameObject music;
    public ParticleSystem successParticle;
    public ParticleSystem successParticle80;
    public Transform fbOption;
    public Transform settingsOption;
    /// <summary>
    /// Remember whether each sliding panel is open; the toggle and hide coroutines branch on them.
    /// </summary>
    bool isOpenedFBOptions;
    bool isOpenedSettingsOptions;

    public const string FB_LIKED = "FB_LIKED";
    public const string FB_INVITED = "FB_INVITED";
    public const string FB_SHARED = "FB_SHARED";
    public const string DAILY_OFFER_TIME = "DAILY_OFFER_TIME";

    /// <summary>
    /// Static, so it outlives this component across scene loads; Start reads it and both
    /// ShowCelebration overloads reset it to false.
    /// </summary>
    public static bool isNeedToShow = false;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    void Start()
    {
        likeButton.SetActive(false);
        shareButton.SetActive(false);
        inviteButton.SetActive(false);
        music.SetActive(false);
        language.SetActive(false);
        // Runs while the Facebook buttons are still inactive, so finished actions are already
        // dimmed when ToggleFBOption shows them.
        CheckFBStatus();

        if (isNeedToShow)
        {
            ShowIncentiveIcons();
        }
        else
        {
            HideIncentiveIcons();
        }
    }

    public void ShowFreeIcon()
    {
        freeButton.SetActive(true);
        watchAdButton.SetActive(false);
        successButton.SetActive(false);
        successButton80.SetActive(false);
    }

    public void ShowIncentiveIcons()
    {
        // Priority order: a due daily offer, then the never-claimed first bonus (both shown as the
        // free icon), then an ad if a video is ready. If none holds, the icons keep whatever state
        // they had. The first call of CheckToShowDailyOffer also starts the offer clock.
        if (CheckToShowDailyOffer())
        {
            ShowFreeIcon();
        }
        else if (IsBonusFirstTime())
        {
            ShowFreeIcon();
        }
        else if (AdService.IsVideoAvailable())
        {
            watchAdButton.SetActive(true);
            successButton.SetActive(false);
            freeButton.SetActive(false);
            successButton80.SetActive(false);
        }
    }

    public void HideIncentiveIcons()
    {
        successButton.SetActive(false);
        watchAdButton.SetActive(false);
        freeButton.SetActive(false);
        successButton80.SetActive(false);
    }

    /// <summary>
    /// The first bonus gives 80 "vc" and sets the flag so later bonuses give 25; the next daily
    /// offer comes 6 hours after the claim.
    /// </summary>
    public void ShowCelebration()
    {
        if (IsBonusFirstTime())
        {
            PlayerPrefs.SetInt("IsBonusFirstTime", 1);
            successButton80.SetActive(true);
            successButton.SetActive(false);
            successParticle80.Stop();
            successParticle80.Play();
            IStore.Give("vc", 80);
        }
        else
        {
            IStore.Give("vc", 25);
            successButton.SetActive(true);
            successButton80.SetActive(false);
        }
        watchAdButton.SetActive(false);
        freeButton.SetActive(false);
        successParticle.Stop();
        successParticle.Play();
        SoundManager.Instance.PlaySound(SoundManager.Instance.bonusPoint);
        isNeedToShow = false;
        SaveCurrentTime(DAILY_OFFER_TIME);
    }

    /// <summary>
    /// Pays any amount with the regular success display; unlike the parameterless overload it
    /// leaves the first-bonus flag and the daily-offer time unchanged.
    /// </summary>
    public void ShowCelebration(int amount)
    {
        IStore.Give("vc", amount);
        successButton.SetActive(true);
        successButton80.SetActive(false);
        watchAdButton.SetActive(false);
        freeButton.SetActive(false);
        successParticle.Stop();
        successParticle.Play();
        SoundManager.Instance.PlaySound(SoundManager.Instance.bonusPoint);
        isNeedToShow = false;
    }
    /// <summary>
    /// Stores 1 or 0, matching the == 1 test in IsAlreadyDone.
    /// </summary>
    public void SetStatus(bool done, string key)
    {
        PlayerPrefs.SetInt(key, done ? 1 : 0);
    }

    /// <summary>
    /// The like button: opens the game's Facebook link (the app link SocialService shares) and
    /// records the like.
    /// </summary>
    public void LikeOnFacebook()
    {
        Application.OpenURL("https://fb.me/APP_LINK_ID");
        SetDone(FB_LIKED);
    }

    public void ShareOnFacebook()
    {
        // The flag is written only when SocialService reports success through the callback,
        // whereas a like is recorded as soon as the link opens.
        SocialService.ShareOnFacebook(done => { if (done) { SetDone(FB_SHARED); } });
    }

    public void InviteOnFacebook()
    {
        SocialService.InviteOnFacebook(done => { if (done) { SetDone(FB_INVITED); } });
    }

    /// <summary>
    /// Records a done action and dims its button at once.
    /// </summary>
    void SetDone(string key)
    {
        SetStatus(true, key);
        CheckFBStatus();
    }

    /// <summary>
    /// Only dims buttons; it never restores the colour of a button whose flag is later cleared.
    /// </summary>
    public void CheckFBStatus()
    {
        if (IsAlreadyDone(FB_LIKED))
        {
            DisableButton(likeButton);
        }

        if (IsAlreadyDone(FB_INVITED))
        {
            DisableButton(inviteButton);
        }

        if (IsAlreadyDone(FB_SHARED))
        {
            DisableButton(shareButton);
        }

    }


    public static bool IsAlreadyDone(string key)
    {
        // A missing key reads as 0, so an action never done returns false.
        return PlayerPrefs.GetInt(key) == 1;
    }

    void DisableButton(GameObject button)
    {
        if (button)
        {
            // Looks for a direct child named "Image" and changes only its alpha through
            // Colors.Alpha; a null button or one without that child is left as is.
            Transform image = button.transform.Find("Image");

            if (image)
            {
                image.gameObject.GetComponent<Image>().color = Colors.Alpha(image.gameObject.GetComponent<Image>().color, 100);
            }
        }
    }

    /// <summary>
    /// Moves only when the panel is open; the flag is cleared before the move, so a second call
    /// during the slide does nothing.
    /// </summary>
    public IEnumerator HideFBOption()
    {
        if (isOpenedFBOptions)
        {
            isOpenedFBOptions = false;
            yield return StartCoroutine(Action.MoveTo(fbOption.gameObject, new Vector3(-400, fbOption.localPosition.y, fbOption.localPosition.z), 1));
        }
    }

    /// <summary>
    /// Opening starts the move without waiting and shows the three Facebook buttons at once;
    /// closing waits for the move to finish and leaves the buttons active.
    /// </summary>
    public IEnumerator ToggleFBOption()
    {
        if (!isOpenedFBOptions)
        {
            isOpenedFBOptions = true;
            StartCoroutine(Action.MoveTo(fbOption.gameObject, new Vector3(-45, fbOption.localPosition.y, fbOption.localPosition.z), 0.6f));
            likeButton.SetActive(true);
            shareButton.SetActive(true);
            inviteButton.SetActive(true);
        }
        else
        {
            isOpenedFBOptions = false;
            yield return StartCoroutine(Action.MoveTo(fbOption.gameObject, new Vector3(-400, fbOption.localPosition.y, fbOption.localPosition.z), 1));
        }
        yield return null;
    }

    public IEnumerator HideSettingsOption()
    {
        if (isOpenedSettingsOptions)
        {
          
            // Unlike HideFBOption, the flag is cleared only after the move finishes, so it still
            // reads open during the slide.
            yield return StartCoroutine(Action.MoveTo(settingsOption.gameObject, new Vector3(200, settingsOption.localPosition.y, settingsOption.localPosition.z), 1));
            isOpenedSettingsOptions = false;
            
        }
    }

    public IEnumerator ToggleSettingsOption()
    {
        // Started without waiting, so opening or closing settings also closes an open Facebook
        // panel.
        StartCoroutine(HideFBOption());
        if (!isOpenedSettingsOptions)
        {
            isOpenedSettingsOptions = true;
            music.SetActive(true);
            language.SetActive(true);
            StartCoroutine(Action.MoveTo(settingsOption.gameObject, new Vector3(0, settingsOption.localPosition.y, settingsOption.localPosition.z), 0.6f));
        }
        else
        {
            isOpenedSettingsOptions = false;
            yield return StartCoroutine(Action.MoveTo(settingsOption.gameObject, new Vector3(200, settingsOption.localPosition.y, settingsOption.localPosition.z), 1));
        }
    }

    public static bool CheckToShowDailyOffer()
    {
        // PlayerPrefs returns an empty string for a missing key; the first call records the
        // current time and returns false, so the first offer only becomes due six hours later.
        string timeString = PlayerPrefs.GetString(DAILY_OFFER_TIME);
        if (timeString == string.Empty)
        {
            SaveCurrentTime(DAILY_OFFER_TIME);
        }
        else
        {
            DateTime prev = GetTime(timeString);
            DateTime now = DateTime.Now;
            var diff = now - prev;
            double hours = diff.TotalHours;
            // Example: a claim saved at 09:00 gives about 5.98 hours at 14:59 (false) and 6.0 at
            // 15:00 (true). Both times are local DateTime.Now values.
            if (hours >= 6)
            {
                return true;
            }
        }

        return false;
    }

    static DateTime GetTime(string timeString)
    {
        // Reverses SaveCurrentTime: splits on '_' into year, month, day, hour, minute and second
        // and parses each as an int.
        string[] parts = timeString.Split('_');
        return new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
    }

    public static void SaveCurrentTime(string key)
    {
        // Fields are written without zero padding, so 09:05:07 ends in "_9_5_7"; GetTime splits on
        // the separators, so padding is not needed.
        PlayerPrefs.SetString(key, DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second);
    }

    /// <summary>
    /// Precondition: character carries a PlayerInfo whose itemImage has an Image. Grants the
    /// character, takes 100 "vc", saves it as the selected player, then copies its sprite and three
    /// colours into Manage. Alpha is forced to 1 so a translucent inspector colour still renders
    /// opaque. PlayerInfo.Buy applies the same steps.
    /// </summary>
    public void UnlockCharacter(GameObject character)
    {
        unlockCharacterButton.SetActive(false);
        characterUnlockSuccess.SetActive(true);
        characterUnclockSuccesParticle.Stop();
        characterUnclockSuccesParticle.Play();
        characterImage.sprite = character.GetComponent<PlayerInfo>().itemImage.GetComponent<Image>().sprite;

        IStore.Give(character.name, 1);
        IStore.Take("vc", 100);
        PlayerPrefs.SetString(PlayerPurchaseManager.KEY_PLAYER, character.name);
        Manage.currSprite = character.GetComponent<PlayerInfo>().itemImage.GetComponent<Image>().sprite;
        Manage.bgColor = character.GetComponent<PlayerInfo>().bgColor;
        Manage.bgColor.a = 1;
        Manage.levelColor = character.GetComponent<PlayerInfo>().levelColor;
        Manage.levelColor.a = 1;
        Manage.barColor = character.GetComponent<PlayerInfo>().barColor;
        Manage.barColor.a = 1;
        GlobalData.lastUnlockedPlayerInfo = character.GetComponent<PlayerInfo>();
    }

    public static bool IsBonusFirstTime()
    {
        // ShowCelebration writes 1 under this key, after which this returns false.
        if (PlayerPrefs.GetInt("IsBonusFirstTime") == 0)
        {
            return true;
        }
        return false;
    }
}
