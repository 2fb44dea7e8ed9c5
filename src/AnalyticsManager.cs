/*
 * Builds analytics events for game actions and forwards them to the DeltaDNA SDK, stamping each
 * with the player's level and ascension count at build time. Before OnAnalyticsInitalized marks
 * the SDK ready, events wait in a list that is replayed once. If more pile up than the list
 * allows, analytics is switched off for the rest of the run and later events are dropped. Currency
 * amounts are attached as DeltaDNA Product objects, using "GRIND" for earned coins and "PREMIUM"
 * for purchased ones.
 */
using UnityEngine;
using System.Collections.Generic;
using DeltaDNA;

using Product = DeltaDNA.Product;

public class AnalyticsManager : Manager
{
    /// <summary>
    /// Once false, every event is dropped; only LogAnalyticsEvent changes it, when the pre-ready
    /// list overflows.
    /// </summary>
    private static bool enableAnalytics = true;

    static bool isAnalyticsReady = false;
    /// <summary>
    /// Holds events logged before the SDK is ready; it is released after the replay.
    /// </summary>
    private static List<GameEvent> queue = new List<GameEvent>();

    public static void Initialize()
    {
        RegisterListeners();
    }

    /// <summary>
    /// Level-ups arrive through an event subscription rather than a direct call.
    /// </summary>
    private static void RegisterListeners()
    {
        HeroesManager.PlayerMonsterLevelUp += LogMonsterLevelUp;
    }

    /// <summary>
    /// Level and ascension count are read now, so a queued event keeps the values from when it was
    /// created, not from when it is sent.
    /// </summary>
    private static GameEvent CreateBaseAnalyticsEvent(string table)
    {
        GameEvent gameEvent = new GameEvent(table);
        gameEvent.AddParam("userLevel", player.level);
        gameEvent.AddParam("numTimesAscended", player.numTimesAscended);

        return gameEvent;
    }

    private static void LogAnalyticsEvent(GameEvent gameEvent)
    {
        if (!enableAnalytics)
        {
            return;
        }

        if (isAnalyticsReady)
        {
            DDNA.Instance.RecordEvent(gameEvent);
        }
        else
        {
            // The size check runs before the add, so up to 101 events can wait; the next one turns
            // analytics off instead of growing the list.
            if (queue.Count > 100)
            {
                enableAnalytics = false;
                return;
            }

            queue.Add(gameEvent);
        }
    }

    public static void LogAppActivation()
    {
        if (isAnalyticsReady)
        {
        }
    }

    /// <summary>
    /// Ready is set before the replay so each queued event takes the direct record path instead of
    /// being added back to the list being iterated. If analytics was already switched off, the
    /// replay drops every queued event.
    /// </summary>
    public static void OnAnalyticsInitalized()
    {
        isAnalyticsReady = true;

        foreach (GameEvent entry in queue)
        {
            LogAnalyticsEvent(entry);
        }
        // Later events always take the ready path, so the list is no longer needed.
        queue = null;
    }

    public static void LogLogin()
    {
    }

    public static void LogApplicationError(string error)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("applicationError");
        gameEvent.AddParam("errorMsg", error);

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogBossDefeat()
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("bossDefeat");

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogBossVictory()
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("bossVictory");

        LogAnalyticsEvent(gameEvent);
    }

    /// <summary>
    /// The reward is reported as a GRIND coin product named "Treasure Clicked" in the itemCollected
    /// table.
    /// </summary>
    public static void LogTreasureClicked(double expReward, int hardCurrencyReward)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("itemCollected");

        Params rewardParams = new Params();
        Product hardCurrencyReceivedProduct = new Product();

        hardCurrencyReceivedProduct.AddVirtualCurrency("Gold", "GRIND", hardCurrencyReward);

        rewardParams.AddParam("rewardName", "Treasure Clicked");
        rewardParams.AddParam("rewardProducts", hardCurrencyReceivedProduct);

        gameEvent.AddParam("reward", rewardParams);

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogLevelAchieved()
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("levelMilestone");

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogMonsterCaught(int monsterId, PlayerMonsterManager.CatchReason catchReason, bool isNewMonster)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("catchMonster");

        gameEvent.AddParam("monsterId", monsterId);
        gameEvent.AddParam("catchReason", catchReason.ToString());
        gameEvent.AddParam("isNewMonster", isNewMonster);

        LogAnalyticsEvent(gameEvent);
    }

    /// <summary>
    /// The signature matches the HeroesManager.PlayerMonsterLevelUp event it is subscribed to in
    /// RegisterListeners.
    /// </summary>
    public static void LogMonsterLevelUp(object sender, HeroesManager.PlayerMonsterLevelUpArgs args)
    {
        PlayerMonster monster = args.playerMonster;

        GameEvent gameEvent = CreateBaseAnalyticsEvent("monsterLevelUp");
        gameEvent.AddParam("groupId", monster.groupId);
        gameEvent.AddParam("evolutionForm", monster.evolutionForm);
        gameEvent.AddParam("monsterLevel", monster.level);

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogAbilityPurchase(PlayerMonster playerMonster, Upgrade upgrade)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("abilityPurchase");
        gameEvent.AddParam("groupId", playerMonster.groupId);
        gameEvent.AddParam("evolutionForm", playerMonster.evolutionForm);
        gameEvent.AddParam("monsterLevel", playerMonster.level);
        gameEvent.AddParam("upgradeId", upgrade.primaryKey);

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogMonsterEvolve(PlayerMonster playerMonster)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("monsterEvolve");
        gameEvent.AddParam("groupId", playerMonster.groupId);
        gameEvent.AddParam("evolutionForm", playerMonster.evolutionForm);
        gameEvent.AddParam("monsterLevel", playerMonster.level);

        LogAnalyticsEvent(gameEvent);
    }

    /// <summary>
    /// Start and end share the same two flags. AdsManager logs the end only for a finished ad, so a
    /// start without a matching end marks a skipped, failed or timed-out watch.
    /// </summary>
    public static void LogWatchAdStart(bool isSuperAd, bool isSuperFastModeReward)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("adWatchStart");

        gameEvent.AddParam("isSuperAd", isSuperAd);
        gameEvent.AddParam("isSuperFastModeReward", isSuperFastModeReward);

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogWatchAdEnd(bool isSuperAd, bool isSuperFastModeReward)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("adWatchEnd");

        gameEvent.AddParam("isSuperAd", isSuperAd);
        gameEvent.AddParam("isSuperFastModeReward", isSuperFastModeReward);

        LogAnalyticsEvent(gameEvent);
    }

    /// <summary>
    /// Looks up the game's IAP entry by the store product id to get the coins granted. The price
    /// paid is recorded in the store's currency, converted by Product.ConvertCurrency from the
    /// localized price.
    /// </summary>
    public static void LogIapPurchase(UnityEngine.Purchasing.Product p)
    {
        IAPProduct iapProduct = GameDataManager.GetIapProducts().Get(p.definition.id);

        GameEvent gameEvent = CreateBaseAnalyticsEvent("transaction");

        Product hardCurrencyReceivedProduct = new Product();
        Product productSpentRealCurrency = new Product();

        hardCurrencyReceivedProduct.AddVirtualCurrency("Gold", "PREMIUM", iapProduct.amount);
        productSpentRealCurrency.SetRealCurrency(p.metadata.isoCurrencyCode, Product.ConvertCurrency(p.metadata.isoCurrencyCode, p.metadata.localizedPrice));

        gameEvent.AddParam("productID", p.definition.id);
        gameEvent.AddParam("transactionType", "PURCHASE");
        gameEvent.AddParam("transactionName", p.definition.id);
        gameEvent.AddParam("productsReceived", hardCurrencyReceivedProduct);
        gameEvent.AddParam("productsSpent", productSpentRealCurrency);

        LogAnalyticsEvent(gameEvent);
    }

    /// <summary>
    /// Reports the product's cost as GRIND coins spent.
    /// </summary>
    public static void LogStorePurchase(StoreProduct product)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("transaction");

        Product productReceived = new Product();
        Product productSpent = new Product();

        productSpent.AddVirtualCurrency("Gold", "GRIND", product.cost);

        gameEvent.AddParam("productID", product.id);
        gameEvent.AddParam("transactionType", "PURCHASE");
        gameEvent.AddParam("transactionName", product.name);
        gameEvent.AddParam("productsReceived", productReceived);
        gameEvent.AddParam("productsSpent", productSpent);

        LogAnalyticsEvent(gameEvent);
    }

    /// <summary>
    /// Identifies the drop by its table's internal name plus the drop's type and item.
    /// </summary>
    public static void LogDropCodeRedeem(DropTable dropTable, DropTable.Drop drop)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("giveDrop");

        gameEvent.AddParam("dropTableName", dropTable.internalName);
        gameEvent.AddParam("dropTableType", drop.type);
        gameEvent.AddParam("dropTableItem", drop.item);

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogAscension()
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("ascension");

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogBonusLevelUp(PlayerBonus playerBonus)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("bonusLevelUp");

        gameEvent.AddParam("bonusId", playerBonus.bonusId);
        gameEvent.AddParam("bonusLevel", playerBonus.level);

        LogAnalyticsEvent(gameEvent);
    }

    /// <summary>
    /// The achievement id is sent as text and its category as the name; the GRIND reward has the
    /// same shape as in LogTreasureClicked.
    /// </summary>
    public static void LogAchievementComplete(Achievement achievement)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("achievement");

        gameEvent.AddParam("achievementID", achievement.id.ToString());
        gameEvent.AddParam("achievementName", achievement.category);

        Params rewardParams = new Params();
        Product hardCurrencyReceivedProduct = new Product();

        hardCurrencyReceivedProduct.AddVirtualCurrency("Gold", "GRIND", achievement.reward);

        rewardParams.AddParam("rewardName", "Achievement");
        rewardParams.AddParam("rewardProducts", hardCurrencyReceivedProduct);

        gameEvent.AddParam("reward", rewardParams);

        LogAnalyticsEvent(gameEvent);
    }

    public static void LogTapMilestone(int timesTapped)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("timesTappedMilestone");

        gameEvent.AddParam("timesTapped", timesTapped);

        LogAnalyticsEvent(gameEvent);
    }

    /// <summary>
    /// All the setting loggers write to the same options table and differ only in the option
    /// string.
    /// </summary>
    public static void LogNotificationSettingChange(bool isNotificationsEnabled)
    {
        LogSettingChange("NotificationSettingChange", isNotificationsEnabled);
    }

    public static void LogPreloadAdsSettingChange(bool isPreloadAdsEnabled)
    {
        LogSettingChange("PreloadAdsSettingChange", isPreloadAdsEnabled);
    }

    public static void LogENotationSettingChange(bool isENotationEnabled)
    {
        LogSettingChange("eNotationEnabled", isENotationEnabled);
    }

    public static void LogSoundSettingChange(bool soundEnabled)
    {
        LogSettingChange("SoundSettingChange", soundEnabled);
    }

    public static void LogMusicSettingChange(bool musicEnabled)
    {
        LogSettingChange("LogMusicSettingChange", musicEnabled);
    }

    /// <summary>
    /// The flag is written to the action field as "Enabled" or "Disabled".
    /// </summary>
    static void LogSettingChange(string optionName, bool enabled)
    {
        GameEvent gameEvent = CreateBaseAnalyticsEvent("options");

        gameEvent.AddParam("option", optionName);
        gameEvent.AddParam("action", enabled ? "Enabled" : "Disabled");
        
        LogAnalyticsEvent(gameEvent);
    }
}
