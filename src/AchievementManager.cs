/*
 * Tracks tiered achievements for the player and drives their list items, reward buttons and
 * ready-to-claim badge. Initialize loads the saved records, moving any fully claimed stage on to
 * the next one in its group. It then builds one AchievementItem per group and registers event
 * listeners, and it must run before any of the public on... hooks because they read the maps it
 * fills. Game events and those hooks call CheckForCompletion with a category and a counter, which
 * completes that category's active achievement once its amount is reached. Claiming a reward
 * grants hard currency and moves the group to its next stage, so each group shows one stage at a
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementManager : Manager {

    /// <summary>
    /// Keyed by group id; holds the one list item shown per group, looked up whenever progress or
    /// button state changes.
    /// </summary>
    private static Map<int, AchievementItem> achievementItems;
    /// <summary>
    /// Keyed by group id; each group has a single saved record that is rewritten in place as the
    /// group moves through its stages.
    /// </summary>
    private static Map<int, PlayerAchievement> playerAchievements;
    /// <summary>
    /// Keyed by category; only uncollected achievements are here, so CheckForCompletion ignores
    /// categories whose group is finished. There is one entry per category, so each category has at
    /// most one active stage.
    /// </summary>
    private static Map<string, Achievement> activeAchievements;

    /// <summary>
    /// Stages collected across all groups, shown against the total in the header text.
    /// </summary>
    private static int collectedAchievementCount;
    private static int totalAchievementCount;

    /// <summary>
    /// Number of completed but unclaimed achievements; drives the badge counter.
    /// </summary>
    private static int readyCount;

    /// <summary>
    /// Order matters: the buttons read the maps that LoadData fills, and the count text needs the
    /// counts that the button pass computes.
    /// </summary>
    public static void Initialize() {
        LoadData();
        InitializeAchievementButtons();

        SetAchievementCountText();

        // Listeners are attached last, so no event reaches CheckForCompletion before the maps and
        // items exist.
        RegisterListeners();
    }

    private static void RegisterListeners() {
        PlayerManager.ExpGain += OnExpGain;
        BattleManager.LevelDefeat += OnLevelDefeat;
        PlayerMonsterManager.OnCatchMonster += OnCatchMonster;
    }

    private static void LoadData() {
        playerAchievements = new Map<int, PlayerAchievement>();
        activeAchievements = new Map<string, Achievement>();

        // Records whose id is no longer in the achievement data are skipped and get no map entry,
        // so their group is treated as not started.
        foreach (PlayerAchievement playerAchievement in player.achievementsList) {
            Achievement achievement = GameDataManager.GetAchievements().Get(playerAchievement.achievementId);

            // If achievement can no longer be found in the achievement store, ignore it
            if (achievement == null)
                continue;

            // A claimed stage is moved on to the next stage of its group and saved; if it was the
            // last stage, the record stays collected.
            if (playerAchievement.isCompleted && playerAchievement.isCollected) {
                // If is collected, check for next achievement in order
                Achievement nextAchievement = GameDataManager.AchievementByGroupId(achievement.groupId, achievement.groupOrder + 1);

                if (nextAchievement != null) {
                    // If next achievement exists, set the next one as the achievement
                    achievement = nextAchievement;
                    playerAchievement.achievementId = achievement.id;
                    playerAchievement.isCompleted = false;
                    playerAchievement.isCollected = false;
                    Save();
                }
            }

            playerAchievements.Add(achievement.groupId, playerAchievement);

            // A record still collected at this point belongs to a finished group, so it is left
            // out of the active categories.
            if (!playerAchievement.isCollected)
                activeAchievements.Add(achievement.category, achievement);
        }
    }

    private static void InitializeAchievementButtons() {
        achievementItems = new Map<int, AchievementItem>();

        // Loop through all groups adding AchievementItem for each
        for (int groupId = 1; groupId <= GameDataManager.GetNumAchievementGroups(); groupId++) {
            // Group ids run from 1 to the group count. A group with no saved record starts at its
            // first stage through Create, and a group with no first stage is skipped.
            PlayerAchievement playerAchievement = playerAchievements.Get(groupId);

            Achievement achievement;
            if (playerAchievement == null) {
                // If no playerAchievement, it hasn't been unlocked. Check if first achievement should be unlocked now
                achievement = GameDataManager.AchievementByGroupId(groupId, 1);
                if (achievement == null)
                    continue;
                playerAchievement = Create(achievement);
            } else {
                // If playerAchievement, then show the achievement associated with this playerAchievement
                achievement = GameDataManager.GetAchievements().Get(playerAchievement.achievementId);
            }

            // Create new achievement button and set properties
            AchievementItem achievementItem = new AchievementItem();
            // $X in the description is replaced by the formatted target amount, so a template with
            // amount 500 shows the formatted 500 in its place.
            achievementItem.SetDescription(achievement.description.Replace("$X", Formulas.FormatValue(achievement.amount)));
            achievementItem.SetProgress(GetProgress(achievement), achievement.amount);
            achievementItem.SetRewardText(achievement.reward.ToString());

            // Copied into a local declared inside the loop so that each button's closure claims
            // its own group.
            int groupId_ = achievement.groupId;
            achievementItem.GetRewardButton().Get().onClick.AddListener(() => ClaimAchievement(groupId_));
            
            // Button state follows the record: claimed hides it, completed but unclaimed enables
            // it and counts toward the badge, and anything else shows it disabled.
            if (playerAchievement.isCompleted) {
                if (playerAchievement.isCollected) {
                    achievementItem.GetRewardButton().Hide();
                } else {
                    achievementItem.GetRewardButton().Enable();
                    IncrementReadyCount();
                }
            } else {
                achievementItem.GetRewardButton().Disable();
            }

            // The item must be stored before CheckForCompletion, which looks it up by group id to
            // enable the button and set progress.
            achievementItems.Add(achievement.groupId, achievementItem);
            // Completes any target that was already reached while no listener was attached.
            CheckForCompletion(achievement.category, GetProgress(achievement));
        }

        collectedAchievementCount = GetCollectedCount();
        // Counts every achievement in the data, across all stages of all groups, to match the
        // per-stage collected count.
        totalAchievementCount = GameDataManager.GetAchievements().Size();
    }

    /// <summary>
    /// Refreshes only the progress bars from current player counters, resolving each group's shown
    /// stage the same way as the button pass. It does not change completion or button state.
    /// </summary>
    public static void Redraw()
    {
        for (int groupId = 1; groupId <= GameDataManager.GetNumAchievementGroups(); groupId++)
        {
            PlayerAchievement playerAchievement = playerAchievements.Get(groupId);

            Achievement achievement;
            if (playerAchievement == null)
            {
                // If no playerAchievement, it hasn't been unlocked. Check if first achievement should be unlocked now
                achievement = GameDataManager.AchievementByGroupId(groupId, 1);
            }
            else
            {
                // If playerAchievement, then show the achievement associated with this playerAchievement
                achievement = GameDataManager.GetAchievements().Get(playerAchievement.achievementId);
            }

            if (achievement == null)
                continue;

            AchievementItem achievementItem = achievementItems.Get(achievement.groupId);
            achievementItem.SetProgress(GetProgress(achievement), achievement.amount);
        }
    }

    private static void SetAchievementCountText() {
        // For example, 7 collected of 30 shows Achievements (7/30).
        GameObjectRef.AchievementCountText.text = "Achievements (" + collectedAchievementCount + "/" + 
            totalAchievementCount + ")";
    }

    /// <summary>
    /// Called by a reward button. Uncompleted or already collected records are rejected with a
    /// logged error. The collected flag is saved before the currency is granted.
    /// </summary>
    private static void ClaimAchievement(int groupId) {
        PlayerAchievement playerAchievement = playerAchievements.Get(groupId);
        Achievement achievement = GameDataManager.GetAchievements().Get(playerAchievement.achievementId);

        if (!playerAchievement.isCompleted) {
            Log.Error("Failed to claim achievement with groupId " + groupId + " because achievement is not completed");
            return;
        }
        if (playerAchievement.isCollected) {
            Log.Error("Failed to claim achievement with groupId " + groupId + " because achievement is already collected");
            return;
        }

        playerAchievement.isCollected = true;
        Save();

        PlayerManager.IncreaseHardCurrency(achievement.reward, false);

        // Stages within a group are ordered by groupOrder, so the next stage is groupOrder + 1.
        Achievement nextAchievement = GameDataManager.AchievementByGroupId(groupId, achievement.groupOrder + 1); 
        // Last stage: the category leaves the active map, so later events for it no longer update
        // this item.
        if (nextAchievement == null) {
            // No more achievements in this group
            activeAchievements.Remove(achievement.category);
            AchievementItem achievementItem = achievementItems.Get(achievement.groupId);
           
            achievementItem.GetRewardButton().Hide();
        } else {
            // There are more achievements
            activeAchievements.Put(nextAchievement.category, nextAchievement);
            playerAchievement.achievementId = nextAchievement.id;
            playerAchievement.isCompleted = false;
            playerAchievement.isCollected = false;
            Save();

            AchievementItem achievementItem = achievementItems.Get(nextAchievement.groupId);
            achievementItem.SetDescription(nextAchievement.description.Replace("$X", Formulas.FormatValue(nextAchievement.amount)));
            achievementItem.SetProgress(GetProgress(nextAchievement), nextAchievement.amount);
            achievementItem.SetRewardText(nextAchievement.reward.ToString());
            achievementItem.GetRewardButton().Disable();
            CheckForCompletion(achievement.category, GetProgress(achievement));
        }

        // Runs on both branches, since one stage was collected and one fewer reward is waiting.
        collectedAchievementCount++;
        SetAchievementCountText();
        DecrementReadyCount();
    }

    private static void OnLevelDefeat(object sender, System.EventArgs e) {
        // Only a level above the previous best counts, and player.level is the value compared with
        // the target.
        if (player.level > player.highestLevelDefeated) {
            CheckForCompletion("BEAT_LEVEL_X", player.level);
        }
    }

    public static void OnBossDefeat() {
        CheckForCompletion("DEFEAT_X_BOSSES", player.numBossesDefeated);
    }


    /// <summary>
    /// These hooks take the updated counter from the caller instead of reading it from the player.
    /// </summary>
    public static void onMonsterDefeat(double numMonstersDefeated) {
        CheckForCompletion("DEFEAT_X_MONSTERS", numMonstersDefeated);
    }

    private static void OnCatchMonster(object sender, PlayerMonsterManager.CatchMonsterArgs args) {
        CheckForCompletion("CATCH_X_MONSTERS", player.numMonstersCaught);
    }

    public static void onMonsterEvolve(double numMonstersEvolved) {
        CheckForCompletion("EVOLVE_X_MONSTERS", numMonstersEvolved);
    }

    public static void onTap(double numTimesTapped, double totalTapDamage) {
        CheckForCompletion("TAP_X_TIMES", numTimesTapped);
        CheckForCompletion("DEAL_X_DAMAGE_FROM_TAPPING", totalTapDamage);
    }

    private static void OnExpGain(object sender, System.EventArgs e) {
        CheckForCompletion("HAVE_X_EXP", player.exp);
        CheckForCompletion("EARN_X_TOTAL_EXP", player.totalExpGained);
    }

    public static void onMonsterLevelUp(double numTimesLevelUp, double monsterLevel) {
        CheckForCompletion("LEVEL_UP_HEROES_X_TIMES", numTimesLevelUp);
        CheckForCompletion("LEVEL_UP_HERO_TO_LEVEL_X", monsterLevel);
    }

    public static void OnDpsChanged(double dps) {
        CheckForCompletion("REACH_X_DPS", dps);
    }

    public static void onAscend(double numTimesAscended) {
        CheckForCompletion("ASCEND_X_TIMES", numTimesAscended);
    }

    public static void onUpgradePurchased(double numUpgradesPurchased) {
        CheckForCompletion("GET_X_UPGRADES", numUpgradesPurchased);
    }

    public static void onAdWatched(int numAdsWatched) {
        CheckForCompletion("WATCH_X_ADS", numAdsWatched);
    }

    /// <summary>
    /// Only the active stage of a category is checked. Once the target is reached and the stage is
    /// not yet completed, it is completed. An already completed stage returns before the progress
    /// update. Example: amount 100 with updatedAmount 120 completes and passes 120 and 100 to
    /// SetProgress, while 40 only sets progress to 40 of 100.
    /// </summary>
    private static void CheckForCompletion(string category, double updatedAmount) {
        Achievement achievement = activeAchievements.Get(category);

        if (achievement != null) {
            if (updatedAmount >= achievement.amount) {
                PlayerAchievement playerAchievement = playerAchievements.Get(achievement.groupId);
                if (playerAchievement.isCompleted)
                    return;

                CompleteAchievement(playerAchievement, achievement);
            }
            AchievementItem achievementItem = achievementItems.Get(achievement.groupId);
            achievementItem.SetProgress(updatedAmount, achievement.amount);
        }
    }

    /// <summary>
    /// Marks and saves completion, enables the claim button and raises the badge; ClaimAchievement
    /// later balances the badge increment.
    /// </summary>
    private static void CompleteAchievement(PlayerAchievement playerAchievement, Achievement achievement) {
        playerAchievement.isCompleted = true;
        Save();

        AchievementItem achievementItem = achievementItems.Get(achievement.groupId);
        achievementItem.GetRewardButton().Enable();
        IncrementReadyCount();
        
        AnalyticsManager.LogAchievementComplete(achievement);
    }

    /// <summary>
    /// Derives collected stages from the saved records: all stages before the current one were
    /// claimed, so a record adds groupOrder when its stage is collected and groupOrder - 1
    /// otherwise. Example: an uncollected record on stage 3 adds 2, and a collected one adds 3.
    /// </summary>
    private static int GetCollectedCount() {
        int total = 0;
        foreach (PlayerAchievement playerAchievement in player.achievementsList) {
            Achievement achievement = GameDataManager.GetAchievements().Get(playerAchievement.achievementId);
            if (achievement == null)
                continue;

            if (playerAchievement.isCollected) {
                total += achievement.groupOrder;
            } else {
                total += (achievement.groupOrder - 1);
            }
        }
        return total;
    }

    /// <summary>
    /// Builds the first-stage record for a new group, makes it active, registers it in the map and
    /// in the saved list, and saves.
    /// </summary>
    private static PlayerAchievement Create(Achievement achievement) {
        PlayerAchievement playerAchievement = new PlayerAchievement();
        playerAchievement.achievementId = achievement.id;
        playerAchievement.isCompleted = false;
        playerAchievement.isCollected = false;

        activeAchievements.Add(achievement.category, achievement);
        playerAchievements.Add(achievement.groupId, playerAchievement);

        player.achievementsList.Add(playerAchievement);
        Save();

        return playerAchievement;
    }

    /// <summary>
    /// Maps a category to the player counter it measures, used for stages that have just become
    /// visible. An unknown category logs an error and reports 0.
    /// </summary>
    private static double GetProgress(Achievement achievement) {
        switch (achievement.category) {
            case "BEAT_LEVEL_X":
                return player.highestLevelDefeated;
            case "DEFEAT_X_MONSTERS":
                return player.numMonstersDefeated;
            case "DEFEAT_X_BOSSES":
                return player.numBossesDefeated;
            case "CATCH_X_MONSTERS":
                return player.numMonstersCaught;
            case "EVOLVE_X_MONSTERS":
                return player.numMonstersEvolved;
            case "TAP_X_TIMES":
                return player.numTimesTapped;
            case "DEAL_X_DAMAGE_FROM_TAPPING":
                return player.totalTapDamage;
            case "HAVE_X_EXP":
                return player.exp;
            case "EARN_X_TOTAL_EXP":
                return player.totalExpGained;
            case "LEVEL_UP_HEROES_X_TIMES":
                return player.numMonstersLeveledUp;
            case "LEVEL_UP_HERO_TO_LEVEL_X":
                return player.maxLevelHero;
            case "REACH_X_DPS":
                return Game.GetDps();
            case "ASCEND_X_TIMES":
                return player.numTimesAscended;
            case "GET_X_UPGRADES":
                return player.numUpgradesPurchased;
            case "WATCH_X_ADS":
                return player.numAdsWatched;
            default:
                Log.Error("Invalid achievement category: " + achievement.category);
                return 0;
        }
    }

    /// <summary>
    /// Updates the badge text and makes the badge visible.
    /// </summary>
    private static void IncrementReadyCount() {
        readyCount++;
        GameObjectRef.AchievementsCounter.transform.Find("Text").GetComponent<Text>().text = readyCount.ToString();
        GameObjectRef.AchievementsCounter.SetActive(true);
    }

    /// <summary>
    /// Hides the badge when nothing is left to claim; otherwise shows the new count.
    /// </summary>
    private static void DecrementReadyCount() {
        readyCount--;
        if (readyCount <= 0) {
            GameObjectRef.AchievementsCounter.SetActive(false);
        } else {
            GameObjectRef.AchievementsCounter.transform.Find("Text").GetComponent<Text>().text = readyCount.ToString();
        }
    }
}
