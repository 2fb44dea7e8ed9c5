/*
 * Runs rewarded videos for coins and a fast-mode boost. A button tap checks a rolling 24-hour
 * watch count and asks for confirmation in a dialog, then ShowAd starts a coroutine that waits up
 * to a timeout for the ad to be ready and shows it. The result callback, or a timeout, ends in
 * HandleShowResult, which clears the loading flag, grants the reward, saves and, for a super ad,
 * restarts the cooldown through CheckShowSuperAd. State is shared through static fields and the
 * player's watchAdUnixTimes slots, which GetAdWatchStrikes counts and prunes and
 * RecordTimeOfWatchedAd overwrites.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdsManager : Manager
{
    static string gameId = "YOUR_IOS_GAME_ID";
    /// <summary>
    /// Placement used both for the readiness poll and for Show.
    /// </summary>
    static string zoneId = "rewardedVideo";
    static int regularAdRewardAmount = 10;
    static int superAdRewardAmount = 25;
    /// <summary>
    /// Number of watches allowed in any rolling 24-hour window, compared with the count from
    /// GetAdWatchStrikes.
    /// </summary>
    static int watchAdUpperLimit24Hours = 25;
    /// <summary>
    /// Seconds that ShowAdWhenReady polls before it reports a failed show.
    /// </summary>
    static float adLoadTimeoutSeconds = 10;

    /// <summary>
    /// Holds the latest cooldown coroutine started by CheckShowSuperAd; each call replaces it.
    /// </summary>
    public static Coroutine currentCoroutine;

    static bool adsTestMode = false;
    /// <summary>
    /// Keeps ShowAd from starting a second load. It is set there and cleared only in
    /// HandleShowResult, whether the ad finished, was skipped, failed or timed out.
    /// </summary>
    static bool isAdLoading = false;
    /// <summary>
    /// While true, the regular watch button also offers the super reward; it is cleared after a
    /// finished super ad.
    /// </summary>
    static bool isSuperAdAvailable;

    public static void Initialize()
    {
        // On unsupported platforms both buttons are hidden, and no listeners or cooldown timer are
        // set up.
        if (!Advertisement.isSupported)
        {
            GameObjectRef.WatchAdButton.gameObject.SetActive(false);
            GameObjectRef.SuperAdsButton.gameObject.SetActive(false);
            return;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            gameId = "YOUR_ANDROID_GAME_ID";
        }

        if (Debug.isDebugBuild)
        {
            adsTestMode = true;
        }

        // With preloading off, initialization waits until the first ShowAd call.
        if (SettingsManager.isPreloadAdsEnabled)
        {
            Advertisement.Initialize(gameId, adsTestMode);
        }

        GameObjectRef.SuperAdsButton.onClick.AddListener(ShowWatchSuperAdConfirmation);
        GameObjectRef.WatchAdButton.onClick.AddListener(ShowWatchRegularAdConfirmation);
        
        CheckShowSuperAd();
    }

    /// <summary>
    /// Shows the super-ad button once the tuned interval has passed since the last super watch;
    /// otherwise hides it and schedules its return. Example: with a 4 h interval and the last watch
    /// 1 h ago, the button reappears after a 3 h wait.
    /// </summary>
    public static void CheckShowSuperAd()
    {        
        var timeSinceLastSuperAdWatch = DateTime.Now - PlayerModel.player.lastSuperAdWatchTime;
        var timeBetweenSuperAdRewards = (TimeSpan)GameDataManager.GetGameTuning().Get("ad_boost_reward_interval");
        
        if (timeSinceLastSuperAdWatch > timeBetweenSuperAdRewards)
        {
            isSuperAdAvailable = true;
            GameObjectRef.SuperAdsButton.gameObject.SetActive(true);
        }
        else
        {
            GameObjectRef.SuperAdsButton.gameObject.SetActive(false);
            currentCoroutine = Game.StartChildCoroutine(ShowSuperAdsButton(timeBetweenSuperAdRewards - timeSinceLastSuperAdWatch));
        }
    }

    /// <summary>
    /// Waits out the remaining cooldown, then makes the super ad available again.
    /// </summary>
    static IEnumerator ShowSuperAdsButton(TimeSpan delta)
    {
        yield return new WaitForSeconds((float)delta.TotalSeconds);
        isSuperAdAvailable = true;
        GameObjectRef.SuperAdsButton.gameObject.SetActive(true);
    }

    static void ShowWatchRegularAdConfirmation()
    {
        int adWatchStrikes = GetAdWatchStrikes();

        if (adWatchStrikes >= watchAdUpperLimit24Hours)
        {
            DialogManager.ShowOneButtonDialog("Error", "You have reached a limit of " + watchAdUpperLimit24Hours + " videos watched within 24 hours. Please try again in an hour.", null);
        }
        else
        {
            // While a super ad is available, the regular button also hands out the super reward.
            if (isSuperAdAvailable)
            {
                DialogManager.ShowTwoButtonDialog("Watch a video for " + superAdRewardAmount + " Coins?", GenerateWatchAdLimitMessage(adWatchStrikes), StartSuperAd);
            }
            else
            {
                DialogManager.ShowTwoButtonDialog("Watch a video for " + regularAdRewardAmount + " Coins?", GenerateWatchAdLimitMessage(adWatchStrikes), StartRegularAd);
            }
        }    
    }

    static void ShowWatchSuperAdConfirmation()
    {
        int adWatchStrikes = GetAdWatchStrikes();

        if (adWatchStrikes >= watchAdUpperLimit24Hours)
        {
            DialogManager.ShowOneButtonDialog("Error", "You have reached a limit of " + watchAdUpperLimit24Hours + " videos watched within 24 hours. Please try again in an hour.", null);
        }
        else
        {
            DialogManager.ShowTwoButtonDialog("Watch a video for " + superAdRewardAmount + " Coins?", GenerateWatchAdLimitMessage(adWatchStrikes), StartSuperAd);
        }
    }

    public static void ShowSuperFastModeAdConfirmation(string storeProductId)
    {
        int adWatchStrikes = GetAdWatchStrikes();

        if (adWatchStrikes >= watchAdUpperLimit24Hours)
        {
            DialogManager.ShowOneButtonDialog("Error", "You have reached a limit of " + watchAdUpperLimit24Hours + " videos watched within 24 hours. Please try again in an hour.", null);
        }
        else
        {
            DialogManager.ShowTwoButtonDialog("Watch a video?", GenerateWatchAdLimitMessage(adWatchStrikes), () => StartSuperFastModeAd());
        }
    }

    /// <summary>
    /// The count is shown only above ten strikes. For example, 12 gives "You have watched 12 of max
    /// 25 ...", while 10 or fewer gives an empty dialog body.
    /// </summary>
    static string GenerateWatchAdLimitMessage(int adWatchStrikes)
    {
        if (adWatchStrikes > 10)
        {
            return "You have watched " + adWatchStrikes + " of max " + watchAdUpperLimit24Hours + " videos within the last 24 hours.";
        }

        return string.Empty;
    }

    /// <summary>
    /// Counts non-zero timestamps from the last 86400 seconds and zeroes older ones in place, which
    /// also frees slots for RecordTimeOfWatchedAd. Example: with now at 100000 the cutoff is 13600,
    /// so a slot at 10000 is cleared and a slot at 20000 counts.
    /// </summary>
    static int GetAdWatchStrikes()
    {
        int unixTime = Formulas.GetTime();
        int maxLimitPeriod = 24 * 60 * 60;
        int adWatchStrikes = 0;

        for (int i = 0; i < player.watchAdUnixTimes.Length; i++)
        {
            if (player.watchAdUnixTimes[i] == 0)
            {
                continue;
            }
            else if (player.watchAdUnixTimes[i] < unixTime - maxLimitPeriod)
            {
                player.watchAdUnixTimes[i] = 0;
            }
            else
            {
                adWatchStrikes++;
            }
        }

        return adWatchStrikes;
    }

    static void StartRegularAd()
    {
        ShowAd(false, false);
    }

    static void StartSuperAd()
    {
        ShowAd(true, false);
        // The bonus notification is scheduled when the super ad is requested, before any result is
        // known.
        LocalNotificationUnified.scheduledBonusNotification();
    }

    public static void StartSuperFastModeAd()
    {
        ShowAd(false, true);
    }

    /// <summary>
    /// Initializes on demand when preloading was off.
    /// </summary>
    static void ShowAd(bool isSuperAd, bool isSuperFastModeReward = false)
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, adsTestMode);
        }

        if (!isAdLoading)
        {
            isAdLoading = true;
            Game.StartChildCoroutine(ShowAdWhenReady(isSuperAd, isSuperFastModeReward));
        
            AnalyticsManager.LogWatchAdStart(isSuperAd, isSuperFastModeReward);
        }
    }

    static IEnumerator ShowAdWhenReady(bool isSuperAd, bool isSuperFastModeReward)
    {
        // Polls once per frame until the placement is ready. Past the deadline it reports Failed
        // through the same handler as a real failure, so the loading flag still gets cleared.
        float giveUpTime = Time.time + adLoadTimeoutSeconds;
        while (!Advertisement.IsReady(zoneId))
        {
            if (Time.time > giveUpTime)
            {
                HandleShowResult(ShowResult.Failed, isSuperAd, isSuperFastModeReward);
                yield break;
            }
            yield return null;
        }

        ShowOptions options;
        
        // The callback chosen here fixes the reward kind; a super ad wins if both flags are set.
        if (isSuperAd)
        {
            options = new ShowOptions { resultCallback = OnSuperAdFinished };
        }
        else if (isSuperFastModeReward)
        {
            options = new ShowOptions { resultCallback = OnSuperFastModeAdFinished };
        }
        else
        {
            options = new ShowOptions { resultCallback = OnRegularAdFinished };
        }

        // The watch is recorded before Show, so skipped or failed shows still count toward the
        // 24-hour limit.
        RecordTimeOfWatchedAd();

        Advertisement.Show(zoneId, options);
    }

    /// <summary>
    /// Overwrites the slot holding the smallest value. Empty slots hold 0 and so are used first,
    /// and ties keep the lowest index. Example: [400, 500, 300] picks index 2.
    /// </summary>
    static void RecordTimeOfWatchedAd()
    {
        int oldestRecordedAdWatchIndex = 0;

        for (int i = 0; i < player.watchAdUnixTimes.Length; i++)
        {
            if (i == oldestRecordedAdWatchIndex)
            {
                continue;
            }
            else if (player.watchAdUnixTimes[i] < player.watchAdUnixTimes[oldestRecordedAdWatchIndex])
            {
                oldestRecordedAdWatchIndex = i;
            }
        }

        player.watchAdUnixTimes[oldestRecordedAdWatchIndex] = Formulas.GetTime();
    }

    static void OnRegularAdFinished(ShowResult result)
    {
        HandleShowResult(result, false, false);
    }

    static void OnSuperAdFinished(ShowResult result)
    {
        HandleShowResult(result, true, false);
    }

    static void OnSuperFastModeAdFinished(ShowResult result)
    {
        HandleShowResult(result, false, true);
    }

    static void HandleShowResult(ShowResult result, bool isSuperAd, bool isSuperFastModeReward)
    {
        // Cleared first so that any outcome allows a new request.
        isAdLoading = false;

        switch (result)
        {
            case ShowResult.Finished:
                int rewardAmount = isSuperAd ? superAdRewardAmount : regularAdRewardAmount;

                // Fast-mode ads give no coins; the amount is only announced for the other kinds.
                if (!isSuperFastModeReward)
                {
                    PlayerManager.IncreaseHardCurrency(rewardAmount, false);
                }
                
                player.lastAdWatchTime = DateTime.Now;
                player.numAdsWatched += 1;

                if (isSuperAd)
                {
                    player.lastSuperAdWatchTime = DateTime.Now;
                    isSuperAdAvailable = false;
                    // Runs right after the watch time is stamped, which hides the button and
                    // schedules its return after a full interval.
                    CheckShowSuperAd();
                }

                // Saved before achievements, analytics and dialogs run.
                Manager.Save();

                AchievementManager.onAdWatched(player.numAdsWatched);

                AnalyticsManager.LogWatchAdEnd(isSuperAd, isSuperFastModeReward);
                
                if (isSuperFastModeReward)
                {
                    StoreManager.EnableAdsSuperFastMode();
                    DialogManager.ShowOneButtonDialog(string.Empty, "Super Fast Mode Enabled!", null);
                }
                else
                {
                    DialogManager.ShowOneButtonDialog(string.Empty, "You received " + rewardAmount + " Coins!", null);
                }
                break;
            case ShowResult.Skipped:
                DialogManager.ShowOneButtonDialog(string.Empty, "Video skipped!", null);
                break;
            case ShowResult.Failed:
                DialogManager.ShowOneButtonDialog(string.Empty, "No videos available! Try again in an hour.", null);
                break;
        }
    }
}
