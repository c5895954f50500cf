// Stand-in for the ad network SDK: a reward video and an interstitial always ready, and a banner.
using System.Collections.Generic;
using UnityEngine;

public enum AdType
{
    RewardVideo,
    Interstitial
}

public enum VideoType
{
    NONE,
    INCENTIVE_BONUS,
    REVIVAL_OFFER,
    GOLD_FOR_VIDEO
}

namespace com.ralvetro.services.AdManager
{
    public static class AdManager
    {
        // Host/test hooks: what is ready, what was shown, whether the banner shows.
        public static bool RewardVideoReady = true;
        public static bool InterstitialReady = true;
        public static bool BannerShown;
        public static readonly List<(AdType Type, VideoType Video)> Shown = new List<(AdType Type, VideoType Video)>();

        public static void Initialize(bool adsRemoved)
        {
            if (adsRemoved)
            {
                HideBannerAd();
            }
            else if (!BannerShown)
            {
                BannerShown = true;
                Debug.Log("Ads: banner shown");
            }
        }

        public static void Show(AdType type, VideoType video = default)
        {
            bool ready = type == AdType.RewardVideo ? RewardVideoReady : InterstitialReady;
            if (!ready)
            {
                Debug.Log("Ads: no " + type + " ready");
                return;
            }
            Shown.Add((type, video));
            Debug.Log(type == AdType.RewardVideo ? "Ads: reward video shown (" + video + ")" : "Ads: interstitial shown");
        }

        public static void ShowRewardVideoAd(VideoType video)
        {
            Show(AdType.RewardVideo, video);
        }

        public static bool IsAvailableRewardVideo()
        {
            return RewardVideoReady;
        }

        public static bool IsAvailableInterstitial()
        {
            return InterstitialReady;
        }

        public static void HideBannerAd()
        {
            if (BannerShown)
            {
                BannerShown = false;
                Debug.Log("Ads: banner hidden");
            }
        }
    }
}
