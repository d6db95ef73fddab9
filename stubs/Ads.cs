// Stand-ins for the ad services: Google Mobile Ads (GoogleMobileAds.Api, the AppLovin mediation)
// and the project's ads wrapper AdsManager. No ad is fetched: an id is ready once it was added,
// and showing an ad prints a line and calls back as if it was watched to its end.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
    }
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public static class AppLovin
    {
        public static void Initialize()
        {
            Console.WriteLine("[ads] applovin initialize");
        }
    }
}

public class AdsManager
{
    public static readonly AdsManager instance = new AdsManager();

    private readonly HashSet<string> interstitialIds = new HashSet<string>();
    private readonly HashSet<string> rewardedVideoIds = new HashSet<string>();

    public void init(string appId)
    {
        Console.WriteLine("[ads] init " + appId);
    }

    public void initBanner(string bannerId)
    {
        Console.WriteLine("[ads] banner " + bannerId);
    }

    public void addInterstitialId(string id)
    {
        interstitialIds.Add(id);
    }

    public void addRewardedVideoId(string id)
    {
        rewardedVideoIds.Add(id);
    }

    public void setBannerVisiable(bool visible)
    {
    }

    public bool isInterstitialValid(string id)
    {
        return interstitialIds.Contains(id);
    }

    public void interstitialAds(string id, Action onClose = null)
    {
        Console.WriteLine("[ads] interstitial shown");
        if (onClose != null)
        {
            onClose();
        }
    }

    public bool isRewardedVideoValid(string id)
    {
        return rewardedVideoIds.Contains(id);
    }

    public void rewardedVideo(string id, Action onReward, Action onFail = null)
    {
        Console.WriteLine("[ads] rewarded video watched");
        onReward();
    }
}
