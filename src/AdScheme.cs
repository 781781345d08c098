using UnityEngine;

public enum VideoType
{
    REVIVAL_OFFER,
    INCENTIVE_BONUS
}

/// <summary>
/// Decides which ad follows a finished game, and plays rewarded videos for a revival or a bonus.
/// </summary>
public class AdScheme : MonoBehaviour
{
    public static AdScheme Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Offers a revival when a video is available and the run was not revived yet; otherwise
    /// every third finished game asks for an interstitial on the next menu, and Gameover loads.
    /// </summary>
    public void ShowFullScreenAdIfAppropriate()
    {
        if (AdService.IsVideoAvailable() && !AdService.IS_IN_REVIVAL)
        {
            Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.resume_game)), string.Empty, Notification.TYPE.REVIVAL);
            return;
        }

        if (GlobalData.GamePassed % 3 == 0)
        {
            Manage.showInterstitial = true;
        }
        Navigation.Instance.LoadLevel("Gameover");
    }

    /// <summary>
    /// A video watched to the end revives the player or gives the bonus; a stopped one says so in
    /// a popup.
    /// </summary>
    public void ShowVideoAd(VideoType type)
    {
        AdService.ShowRewardedVideo(watched =>
        {
            if (watched)
            {
                if (type == VideoType.REVIVAL_OFFER)
                {
                    Manage.Instance.DoRevive();
                }
                else
                {
                    Manage.Instance.DoIncentiveBonus();
                }
            }
            else if (type == VideoType.REVIVAL_OFFER)
            {
                Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.video_stopped_by_user)), Notification.TYPE.ERROR_REVIVAL);
            }
            else
            {
                Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.video_stopped_by_user_in_incentive_bonus)), Notification.TYPE.ERROR);
            }
        });
    }
}
