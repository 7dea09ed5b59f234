// Stands in for RaldaZoAdsHelper, the game's bridge to its ad network (rewarded videos, interstitials,
// statistics). There is no ad network here: no video is filled unless the setting ADS_VIDEO_REWARD
// (gold) or a test offers one.
using System;
using UnityEngine;

public class RaldaZoAdsHelper
{
    private static RaldaZoAdsHelper _instance;

    public static RaldaZoAdsHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RaldaZoAdsHelper();
            }
            return _instance;
        }
    }

    // The reward of the one rewarded video on offer; 0 when none is.
    private int _videoReward;

    private RaldaZoAdsHelper()
    {
        int.TryParse(Environment.GetEnvironmentVariable("ADS_VIDEO_REWARD"), out _videoReward);
    }

    /// <summary>
    /// Test only: a rewarded video worth this much gold can be shown once.
    /// </summary>
    public void OfferRewardedVideo(int reward)
    {
        _videoReward = reward;
    }

    /// <summary>
    /// Reports the reward of the video on offer, 0 when there is none.
    /// </summary>
    public void CheckIsShowAdButton(int id, Action<int> callback)
    {
        callback(_videoReward);
    }

    /// <summary>
    /// Answers (true, null, reward) for a video on offer, which uses it up, else (false, error, null).
    /// </summary>
    public void ShowVideoAd(int id, Action<bool, string, string> callback)
    {
        if (_videoReward <= 0)
        {
            callback(false, "No video ad available", null);
            return;
        }
        string reward = _videoReward.ToString();
        _videoReward = 0;
        callback(true, null, reward);
    }

    public void ShowInterstirialAd(int id)
    {
        Debug.Log("Ads: no interstitial ad " + id + " available");
    }

    public void StatisticsGoldAdd(int gold)
    {
        Debug.Log("Statistics: gold added " + gold);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
