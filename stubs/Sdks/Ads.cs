// Stand-in for the ad network (the GoogleFadPlugin SDK and the global AdService the scripts call).
// No ad service is rebuilt: a rewarded video is available and watched to the end unless the
// settings say otherwise, and interstitials and videos are counted and printed.
using System;
using GoogleFadPlugin;
using UnityEngine;

namespace GoogleFadPlugin
{
    public static class AdNetwork
    {
        /// <summary>Settings: whether a rewarded video can be shown, and whether it is watched to the end.</summary>
        public static bool VideoAvailable = true;
        public static bool VideoWatched = true;
        /// <summary>Records: how many interstitials and rewarded videos were shown.</summary>
        public static int Interstitials;
        public static int Videos;

        static AdNetwork()
        {
            EngineHost.Resetting += () =>
            {
                VideoAvailable = VideoWatched = true;
                Interstitials = Videos = 0;
                AdService.IS_IN_REVIVAL = false;
            };
        }
    }
}

public static class AdService
{
    /// <summary>Set while a revived run goes on, so it gets no second revival offer.</summary>
    public static bool IS_IN_REVIVAL;

    public static bool IsVideoAvailable()
    {
        return AdNetwork.VideoAvailable;
    }

    public static void ShowInterstitialAd()
    {
        AdNetwork.Interstitials++;
        EngineHost.Print("Ads: interstitial shown");
    }

    /// <summary>Plays a rewarded video; finished says whether it was watched to the end.</summary>
    public static void ShowRewardedVideo(Action<bool> finished)
    {
        AdNetwork.Videos++;
        EngineHost.Print("Ads: rewarded video " + (AdNetwork.VideoWatched ? "watched" : "stopped"));
        finished(AdNetwork.VideoWatched);
    }
}
