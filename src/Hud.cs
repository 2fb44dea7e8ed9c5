/*
 * Static helpers that write game values into HUD text and slider components held by GameObjectRef,
 * formatting numbers through Formulas. Overloads without arguments show an end state instead: Max
 * Level, a blank monster count, or a hidden boss timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Hud {
    public static void updateExpText(double exp) {
        GameObjectRef.ExpText.text = Formulas.FormatValue(exp);
    }

    public static void updateDpsText(double dps) {
        GameObjectRef.DpsText.text = Formulas.FormatValue(dps);
    }

    public static void updateClickDamageText(double clickDamage) {
        GameObjectRef.ClickDamageText.text = Formulas.FormatValue(clickDamage);
    }

    /// <summary>
    /// Shows the short-formatted dust total followed by the amount gained this ascension in
    /// brackets, as total (+gained).
    /// </summary>
    public static void updateDustText(double dust, double dustThisAscension) {
        GameObjectRef.DustText.text = Formulas.FormatValueShort(dust) + " (+" 
            + Formulas.FormatValueShort(dustThisAscension) + ")";
    }

    public static void updateLevelText(int level) {
        GameObjectRef.LevelText.text = "Level " + level;
    }

    public static void updateLevelText() {
        GameObjectRef.LevelText.text = "Max Level";
    }

    public static void updateMonsterNumText(int monsterNum) {
        // Shows progress through the current level's monsters; monster 4 with 10 per level shows
        // (4/10).
        GameObjectRef.MonsterNumText.text = "(" + monsterNum + "/" + Formulas.GetMonstersPerLevel() + ")";
    }

    public static void updateMonsterNumText() {
        GameObjectRef.MonsterNumText.text = string.Empty;
    }

    public static void updateBossTimerText(double timeRemaining) {
        GameObjectRef.BossTimerPanel.SetActive(true);
        // F1 keeps one decimal, so 12.34 shows 12.3 sec.
        GameObjectRef.BossTimerText.text = timeRemaining.ToString("F1") + " sec";
    }

    public static void updateBossTimerText() {
        GameObjectRef.BossTimerPanel.SetActive(false);
        GameObjectRef.BossTimerText.text = string.Empty;
    }

    public static void updateNameText(string name) {
        GameObjectRef.NameText.text = name;
    }

    public static void updateHealthText(double health, double maxHealth) {
        // Health is rounded up, so 0.2 health left still shows 1 HP. The bar takes a percentage
        // from 0 to 100; 25 of 200 gives 12.5.
        GameObjectRef.HealthText.text = (Formulas.FormatValue(System.Math.Ceiling(health))) + " HP";
        GameObjectRef.HealthBar.value = (float) ((health / maxHealth) * 100);
    }

    /// <summary>
    /// Shows a full bar at the new maximum.
    /// </summary>
    public static void updateMaxHealthText(double maxHealth) {
        updateHealthText(maxHealth, maxHealth);
    }

    public static void UpdateHardCurrencyText(int hardCurrency) {
        GameObjectRef.HardCurrencyDisplay.text = hardCurrency.ToString();
    }
}
