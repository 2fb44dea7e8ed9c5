/*
 * Lets the player spend dust on permanent bonus levels and supplies each bonus's current effect to
 * the rest of the game. Initialize indexes the saved bonus levels by id, builds one shop item per
 * bonus definition with its button wired to BuyBonus, and hooks up the buy-factor toggle.
 * buyFactor is shared by the cost display, the purchase and the button state, so every purchase
 * buys that many levels at once. The getters find a definition by its stat string and scale its
 * amount by the owned level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BonusManager : Manager {
    /// <summary>
    /// The number of levels one purchase buys. ToggleLevelUpFactor cycles it through 1, 10, 25,
    /// 100, 1000, 10000 and 100000.
    /// </summary>
    private static int buyFactor = 1;
    /// <summary>
    /// Shop items keyed by bonus id, filled in InitializeBonusButtons.
    /// </summary>
    private static Map<int, BonusItem> bonusItems;
    /// <summary>
    /// Built from player.bonusList. Purchases raise level on the entries looked up here.
    /// </summary>
    private static Map<int, PlayerBonus> playerBonuses;

    /// <summary>
    /// LoadData must run first, because InitializeBonusButtons reads playerBonuses for every bonus.
    /// </summary>
    public static void Initialize() {
        LoadData();
        InitializeBonusButtons();
        RegisterListeners();
    }

    /// <summary>
    /// Removing before adding keeps a repeated Initialize from attaching the toggle twice, which
    /// would advance the factor two steps per click.
    /// </summary>
    private static void RegisterListeners() {
        Button levelUpButton = GameObjectRef.BonusBuyFactorButton.GetComponent<Button>();
        levelUpButton.onClick.RemoveListener(ToggleLevelUpFactor);
        levelUpButton.onClick.AddListener(ToggleLevelUpFactor);
    }

    private static void LoadData() {
        playerBonuses = new Map<int, PlayerBonus>();
        foreach (PlayerBonus playerBonus in player.bonusList) {
            playerBonuses.Add(playerBonus.bonusId, playerBonus);
        }
    }

    /// <summary>
    /// Expects a PlayerBonus for every bonus id, since its level is read directly. bonusId is a
    /// local captured by the click lambda, so each button buys its own bonus.
    /// </summary>
    private static void InitializeBonusButtons() {
        bonusItems = new Map<int, BonusItem>();
        foreach (Bonus bonus in GameDataManager.GetBonuses().GetValues()) {
            PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
            BonusItem bonusItem = new BonusItem(bonus);
            bonusItem.SetName(bonus.name, playerBonus.level);
            bonusItem.SetDescription(playerBonus);
            double currentCost = Formulas.GetCost(playerBonus, bonus, buyFactor);
            bonusItem.SetCost(currentCost);
            int bonusId = bonus.id;
            bonusItem.GetBuyButton().Get().onClick.AddListener(() => BuyBonus(bonusId));
            CheckBonusItemButton(bonusItem, playerBonus);
            bonusItems.Add(bonus.id, bonusItem);
        }
    }

    /// <summary>
    /// Formulas.GetCost prices buyFactor levels at once. The purchase is refused with an error log
    /// when dust is short, or when a capped bonus (maxLevel not 0) would pass its cap. On success,
    /// dust is spent, the level rises by buyFactor and is saved, and then the item text and the
    /// dependent game values are refreshed. Example: level 8, cap 10 and factor 10 give 18 &gt; 10,
    /// so the purchase is refused.
    /// </summary>
    private static void BuyBonus(int bonusId) {
        PlayerBonus playerBonus = playerBonuses.Get(bonusId);
        BonusItem bonusItem = bonusItems.Get(bonusId);
        Bonus bonus = bonusItem.bonus;
        double currentCost = Formulas.GetCost(playerBonus, bonus, buyFactor);
        if (currentCost > player.dust) {
            Log.Error("Failed to buy bonus " + bonusId + " have " + player.dust + " cost " + currentCost);
            return;
        }

        if (bonus.maxLevel != 0 && playerBonus != null && playerBonus.level + buyFactor > bonus.maxLevel) {
            Log.Error("Failed to buy bonus because player bonus level would be over max level");
            return;
        }

        PlayerManager.DecreaseDust(currentCost);
        playerBonus.level = playerBonus.level + buyFactor;
        Save();

        bonusItem.SetName(bonus.name, playerBonus.level);
        bonusItem.SetDescription(playerBonus);
        double newCost = Formulas.GetCost(playerBonus, bonus, buyFactor);
        bonusItem.SetCost(newCost);

        if (newCost > player.dust) {
            bonusItem.GetBuyButton().Disable();
        }

        UpdateBonus(bonus);
        CheckBonusItemButton(bonusItem, playerBonus);
        AnalyticsManager.LogBonusLevelUp(playerBonus);
    }

    public static void CheckBonusItemButtons() {
        foreach (KeyValuePair<int, BonusItem> pair in bonusItems.GetEnumerator()) {
            int bonusId = pair.Key;
            BonusItem bonusItem = pair.Value;
            PlayerBonus playerBonus = playerBonuses.Get(bonusId);
            CheckBonusItemButton(bonusItem, playerBonus);
        }
    }

    /// <summary>
    /// There are three states. The item is maxed when buying buyFactor more levels would pass the
    /// cap, disabled when dust cannot cover the cost, and enabled otherwise. With factor 100, a
    /// bonus at level 950 with cap 1000 shows as maxed even though 50 more levels fit.
    /// </summary>
    private static void CheckBonusItemButton(BonusItem bonusItem, PlayerBonus playerBonus) {
        if (bonusItem.bonus.maxLevel > 0 && playerBonus.level + buyFactor > bonusItem.bonus.maxLevel) {
            bonusItem.MarkMaxed();
        }
        else if (Formulas.GetCost(playerBonus, bonusItem.bonus, buyFactor) > player.dust) {
            bonusItem.MarkUnMaxed();
            bonusItem.GetBuyButton().Disable();
        }
        else {
            bonusItem.MarkUnMaxed();
            bonusItem.GetBuyButton().Enable();
        }
    }

    /// <summary>
    /// A linear scan for the first definition whose stat matches. It returns null when none does.
    /// </summary>
    static Bonus GetBonus(String type) {
        foreach (Bonus bonus in GameDataManager.GetBonuses().GetValues()) {
            if (bonus.stat.Equals(type)) {
                return bonus;
            }
        }

        return null;
    }

    /// <summary>
    /// Pushes a purchase's effect into dependent systems. Damage stats recompute dps, and cost
    /// reductions refresh the cost displays. Dust bonuses go through the store's boss hook, and the
    /// monsters-per-level bonus re-clamps BattleManager's counter. Stats with a bare break need no
    /// refresh here, and unknown stats are logged.
    /// </summary>
    static void UpdateBonus(Bonus bonus) {
        switch (bonus.stat) {
            case "DPS_INCREASE":
            case "ALL_DMG_INCREASE":
            case "CLICK_DAMAGE_INCREASE":
                Game.CalcDps();
                break;
            case "HERO_COST_REDUCTION":
                HeroesManager.UpdateHeroCostDisplay();
                break;
            case "BONUS_COST_REDUCTION":
                UpdateBonusCostDisplay();
                break;
            case "DUST_CHANCE_INCREASE":
            case "BOSS_DUST_INCREASE":
                StoreManager.OnHighestLevelBossDefeat();
                break;
            case "MONSTERS_PER_LEVEL_REDUCTION":
                BattleManager.UpdateMonstersPerLevel();
                break;
            case "MONSTER_EXP_INCREASE":
            case "EXP_INCREASE":
            case "BOSS_TIMER_INCREASE":
            case "EXP_CRITICAL_CHANCE_INCREASE":
            case "TREASURE_APPEARANCE_INCREASE":
            case "TREASURE_EXP_INCREASE":
            case "TREASURE_COIN_INCREASE":
                break;
            default:
                Log.Error("Invalid Bonus: " + bonus.stat);
                break;
        }
    }

    /// <summary>
    /// amount is a percentage per level, so amount 5 at level 3 returns 0.15, which BuffManager
    /// applies as a 1 + x factor. A missing player entry yields 0.
    /// </summary>
    public static double GetDpsIncreaseBonus() {
        Bonus bonus = GetBonus("DPS_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    public static double GetDamageIncreaseBonus() {
        Bonus bonus = GetBonus("ALL_DMG_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    public static double GetClickDamageIncreaseBonus() {
        Bonus bonus = GetBonus("CLICK_DAMAGE_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    public static double GetHeroExpCostReductionBonus() {
        Bonus bonus = GetBonus("HERO_COST_REDUCTION");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    public static double GetBonusCostReductionBonus() {
        Bonus bonus = GetBonus("BONUS_COST_REDUCTION");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    public static double GetMonsterExpIncreaseBonus() {
        Bonus bonus = GetBonus("MONSTER_EXP_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    public static double GetExpIncreaseBonus() {
        Bonus bonus = GetBonus("EXP_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    /// <summary>
    /// Unlike the percent getters, amount is not divided by 100. The result is added as seconds to
    /// the tuned boss timer in AdvanceToBossLevel, e.g. amount 2 at level 5 adds 10.
    /// </summary>
    public static double GetBossTimerIncreaseBonus() {
        Bonus bonus = GetBonus("BOSS_TIMER_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount * playerBonus.level;
        }
        return 0;
    }

    public static double GetBossDustIncreaseBonus() {
        Bonus bonus = GetBonus("BOSS_DUST_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    public static double GetExpCriticalChanceIncreaseBonus() {
        Bonus bonus = GetBonus("EXP_CRITICAL_CHANCE_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    public static double GetTreasureCooldownReductionBonus() {
        Bonus bonus = GetBonus("TREASURE_APPEARANCE_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }

        return 0;
    }

    public static double GetTreasureExpIncreaseBonus() {
        Bonus bonus = GetBonus("TREASURE_EXP_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount / 100.0 * playerBonus.level;
        }
        return 0;
    }

    /// <summary>
    /// Also a raw amount times level, with no percentage conversion.
    /// </summary>
    public static double GetDustChanceIncreaseBonus() {
        Bonus bonus = GetBonus("DUST_CHANCE_INCREASE");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount * playerBonus.level;
        }
        return 0;
    }

    /// <summary>
    /// Raw amount times level, as with the boss timer bonus.
    /// </summary>
    public static double GetMonstersPerLevelReduction() {
        Bonus bonus = GetBonus("MONSTERS_PER_LEVEL_REDUCTION");
        PlayerBonus playerBonus = playerBonuses.Get(bonus.id);
        if (playerBonus != null) {
            return bonus.amount * playerBonus.level;
        }
        return 0;
    }

    /// <summary>
    /// Sums the levels of every entry in player.bonusList.
    /// </summary>
    public static double GetTotalItemLevel() {
        double totalLevel = 0;
        foreach (PlayerBonus playerBonus in player.bonusList) {
            totalLevel += playerBonus.level;
        }

        return totalLevel;
    }

    /// <summary>
    /// Refreshes every item's displayed cost. It is called when the bonus cost reduction rises or
    /// when buyFactor changes.
    /// </summary>
    private static void UpdateBonusCostDisplay() {
        foreach (int bonusId in bonusItems.GetKeys()) {
            UpdateBonusCostDisplay(bonusId);
        }
    }

    private static void UpdateBonusCostDisplay(int bonusId) {
        PlayerBonus playerBonus = playerBonuses.Get(bonusId);
        Bonus bonus = GameDataManager.GetBonuses().Get(bonusId);
        BonusItem bonusItem = bonusItems.Get(bonusId);
        bonusItem.SetCost(Formulas.GetCost(playerBonus, bonus, buyFactor));
    }

    /// <summary>
    /// Each click steps to the next factor and wraps from 100000 back to 1, and an unexpected value
    /// also resets to 1. The button label, costs and button states are then redone for the new
    /// factor.
    /// </summary>
    static void ToggleLevelUpFactor() {
        switch (buyFactor) {
            case 1:
                buyFactor = 10;
                break;
            case 10:
                buyFactor = 25;
                break;
            case 25:
                buyFactor = 100;
                break;
            case 100:
                buyFactor = 1000;
                break;
            case 1000:
                buyFactor = 10000;
                break;
            case 10000:
                buyFactor = 100000;
                break;
            case 100000:
                buyFactor = 1;
                break;
            default:
                Log.Error("Cannot find buyFactor toggleLevelUpFactor next level");
                buyFactor = 1;
                break;
        }

        Text buyFactorText = GameObjectRef.BonusBuyFactorButton.transform.
            Find("Level Up Multiplier Text").GetComponent<Text>();
        buyFactorText.text = buyFactor + "x";
        UpdateBonusCostDisplay();
        CheckBonusItemButtons();
    }
}
