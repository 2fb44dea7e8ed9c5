/*
 * Runs the fight against the current monster. Update drains the shared static health by dps each
 * frame and counts down the boss timer. A kill or a timeout is settled at once, and after a tuned
 * delay a child coroutine spawns the next monster. Progress lives on player: a monsterNum one past
 * the per-level count unlocks the boss, and entering the boss raises level by one until it is won
 * or abandoned. isBattleOver stops a fight being settled twice, and GenerateNewMonster clears it
 * for the next fight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleManager : Manager {
    /// <summary>
    /// Stored in bossTimer when no boss fight is running. Live timers are clamped at 0, so they
    /// never equal this value.
    /// </summary>
    public const double BOSS_TIMER_DISABLED = -1;

    public static Monster activeMonster;
    public static double bossTimer;
    public static double health;
    public static double maxHealth;
    public static bool isBattleOver;
    public static Coroutine currentCoroutine;
    public static event EventHandler LevelDefeat;

    public class BossDefeatArgs : EventArgs {
        public Monster monster { get; set; }
    }

    public static event EventHandler<BossDefeatArgs> BossDefeat;

    public static void Initialize() {
        RegisterListeners();
        bossTimer = BOSS_TIMER_DISABLED;
        RetreatFromBossOnStartup();
        UpdateBackground();

        // Level 0 skips this HUD setup. A monsterNum past the per-level count means the regular
        // monsters are cleared, so the boss button is offered.
        if (player.level > 0) {
            if (player.monsterNum <= Formulas.GetMonstersPerLevel()) {
                Hud.updateLevelText(player.level);
                Hud.updateMonsterNumText(player.monsterNum);
            }
            else {
                Hud.updateLevelText(player.level);
                Hud.updateMonsterNumText();
                SetBossAvailable();
            }
        }
    }

    private static void RegisterListeners() {
        GameObjectRef.AdvanceToBossButton.onClick.AddListener(AdvanceToBossLevel);
        GameObjectRef.BackButton.onClick.AddListener(RetreatFromBoss);
    }

    public static void RetreatFromBossOnStartup() {
        // Only boss levels above 1 step back. The player then resumes one level lower with the
        // boss button shown, and never starts inside that boss fight.
        if (Formulas.IsBossLevel(player.level) && player.level > 1) {
            ReturnToPreviousLevel();
            SetBossAvailable();
            GameObjectRef.BackButton.gameObject.SetActive(false);
            Game.SetMusicMode(false);
        }
    }

    /// <summary>
    /// Leaving a boss counts as a loss and takes the same path as a timeout. The guard ignores
    /// clicks once the fight is already settled.
    /// </summary>
    public static void RetreatFromBoss() {
        if (isBattleOver == false) {
            isBattleOver = true;
            HandleBossVictory();
        }
    }

    /// <summary>
    /// The value is 1 normally, 2 during super-fast and 3 during ultra-fast. It scales damage and
    /// shortens the post-fight delays.
    /// </summary>
    public static int timeMultiplier = 1;

    public static void Update(float deltaTime) {
        // Super-fast takes priority, so ultra-fast does not count down while super-fast runs.
        if (player.superFastTimer > 0) {
            player.superFastTimer -= deltaTime;
            if (player.superFastTimer > 0) {
                StoreManager.UpdateSuperFastTimer();
            }
            else {
                StoreManager.SuperFastExpired();
            }
            timeMultiplier = 2;
        }
        else if (player.ultraFastTimer > 0) {
            player.ultraFastTimer -= deltaTime;
            if (player.ultraFastTimer > 0) {
                StoreManager.UpdateSuperFastTimer();
            }
            else {
                StoreManager.SuperFastExpired();
            }
            timeMultiplier = 3;
        }
        else {
            timeMultiplier = 1;
        }
        if (isBattleOver == false) {
            // Example: 50 dps over a 0.02 s frame at 3x removes 3 health. Clamping at 0 lets the
            // exact comparison below fire.
            health -= Game.GetDps() * deltaTime * timeMultiplier;
            if (health < 0) {
                health = 0;
            }
            Hud.updateHealthText(health, maxHealth);
            if (bossTimer > 0) {
                bossTimer -= deltaTime;
                if (bossTimer < 0) {
                    bossTimer = 0;
                }
                Hud.updateBossTimerText(bossTimer);
            }
            // Defeat is tested before timeout, so a boss killed on the frame its timer reaches 0
            // still counts as won. Progress is applied now, while the respawn waits for the
            // coroutine.
            if (health == 0) {
                isBattleOver = true;
                AnimationManager.PlayDeathAnimation();
                if (Formulas.IsBossLevel(player.level)) {
                    HandleBossDefeat();
                    currentCoroutine = Game.StartChildCoroutine(HandleBossDefeatCoroutine());
                }
                else {
                    HandleMonsterDefeat();
                    currentCoroutine = Game.StartChildCoroutine(HandleMonsterDefeatCoroutine());
                }
            }
            else if (bossTimer == 0) {
                isBattleOver = true;
                HandleBossVictory();
            }
        }
    }

    public static void Redraw() {
        bossTimer = BOSS_TIMER_DISABLED;
        SetBossUnavailable();
        GameObjectRef.BackButton.gameObject.SetActive(false);
        Game.SetMusicMode(false);
        GenerateNewMonster();
        Hud.updateLevelText(player.level);
        Hud.updateMonsterNumText(player.monsterNum);
        Hud.updateBossTimerText();
        UpdateBackground();
    }

    public static void DefeatMonster() {
        health = 0;
    }

    /// <summary>
    /// Below the per-level count, monsterNum just increments, and at max level nothing advances.
    /// Before a boss level, monsterNum goes one past the count, which unlocks the boss and raises
    /// LevelDefeat once; later kills push it higher without firing again. Otherwise the level
    /// completes: level goes up and monsterNum returns to 1. Example with 10 per level: the tenth
    /// kill before a boss level gives monsterNum 11.
    /// </summary>
    public static void HandleMonsterDefeat() {
        double monsterExpReward = Formulas.GetMonsterExp(player.level);
        PlayerManager.IncreaseExp(monsterExpReward);
        ScrollingTextManager.InitScrollingText(monsterExpReward);
        player.numMonstersDefeated++;
        AchievementManager.onMonsterDefeat(player.numMonstersDefeated);

        if (player.monsterNum < Formulas.GetMonstersPerLevel()) {
            player.monsterNum++;
        }
        else if (player.level >= GameConstants.MAX_LEVEL) {
            Hud.updateLevelText();
            Hud.updateMonsterNumText();
        }
        else if (Formulas.IsBossLevel(player.level + 1)) {
            player.monsterNum++;

            if (player.monsterNum == Formulas.GetMonstersPerLevel() + 1) {
                LevelDefeat(null, EventArgs.Empty);
                if (player.level > player.highestLevelDefeated) {
                    player.highestLevelDefeated = player.level;
                }
            }
        }
        else {
            LevelDefeat(null, EventArgs.Empty);
            if (player.level > player.highestLevelDefeated) {
                player.highestLevelDefeated = player.level;
            }
            player.level++;
            player.monsterNum = 1;
            AnalyticsManager.LogLevelAchieved();
        }

        Save();
    }

    static IEnumerator HandleMonsterDefeatCoroutine() {
        // Dividing by timeMultiplier shortens the wait, e.g. 1.2 s at 3x becomes 0.4 s.
        yield return new WaitForSeconds((float)GameDataManager.GetGameTuning().Get("monster_death_delay") / timeMultiplier);
        HandleMonsterDefeatAction();
    }

    public static void HandleMonsterDefeatAction() {
        if (player.level >= GameConstants.MAX_LEVEL) {
            GenerateNewMonster();
            return;
        }

        Hud.updateLevelText(player.level);

        if (player.monsterNum > Formulas.GetMonstersPerLevel()) { // Boss Level
            Hud.updateMonsterNumText();
            SetBossAvailable();

            // Go straight to the boss if current dps can beat it within 2/3 of the boss timer
            if (player.monsterNum == Formulas.GetMonstersPerLevel() + 1 &&
                Game.GetDps() * timeMultiplier * ((double)GameDataManager.GetGameTuning().Get("boss_timer") * 2 / 3) >
                Formulas.GetMonsterHealth(player.level + 1)) {
                // This runs only on the kill that first unlocks the boss, so kills made after a
                // retreat never auto-advance. Example: a 30 s timer gives 20 s, so 100 dps at 1x
                // enters any boss with under 2000 health.
                AdvanceToBossLevel();
            }
        }
        else { // Non-Boss Level
            Hud.updateMonsterNumText(player.monsterNum);
        }

        GenerateNewMonster();
    }

    /// <summary>
    /// BossDefeat and LevelDefeat are raised while player.level is still the boss level. Only after
    /// that is level raised and monsterNum reset to 1. Level 0 pays a fixed tuned exp instead of
    /// the formula.
    /// </summary>
    public static void HandleBossDefeat() {
        double exp = Formulas.GetMonsterExp(player.level);
        if (player.level == 0) {
            exp = (double)GameDataManager.GetGameTuning().Get("tutorial_exp_reward");
        }
        PlayerManager.IncreaseExp(exp);

        // Clearing dropsDust limits each setting of it to one dust payout.
        if (player.level >= 100 && player.dropsDust == true) {
            player.dropsDust = false;
            double dustReward = Formulas.GetBossDustReward(player.level);
            PlayerManager.IncreaseDustThisAscension(dustReward);
            ScrollingTextManager.InitScrollingText(exp, dustReward);
        }
        else {
            ScrollingTextManager.InitScrollingText(exp);
        }

        var bossDefeatArg = new BossDefeatArgs();
        bossDefeatArg.monster = activeMonster;
        BossDefeat(null, bossDefeatArg);

        player.monsterNum = 1;
        player.numBossesDefeated++;
        player.bossId = 0;
        AchievementManager.OnBossDefeat();

        LevelDefeat(null, EventArgs.Empty);

        if (player.level > player.highestLevelDefeated) {
            player.highestLevelDefeated = player.level;
            StoreManager.OnHighestLevelBossDefeat();
        }

        AnalyticsManager.LogBossDefeat();

        player.level++;
        AnalyticsManager.LogLevelAchieved();

        bossTimer = BOSS_TIMER_DISABLED;

        Save();
    }

    static IEnumerator HandleBossDefeatCoroutine() {
        yield return new WaitForSeconds(
            (float)GameDataManager.GetGameTuning().Get("monster_death_delay") / timeMultiplier);
        HandleBossDefeatAction();
    }

    public static void HandleBossDefeatAction() {
        // player.level was already raised, so level - 1 is the boss just beaten. New levels 1, 11,
        // 21 and so on reload the zone background.
        if ((player.level - 1) % 10 == 0) {
            UpdateBackground();
            Resources.UnloadUnusedAssets();
        }

        Hud.updateLevelText(player.level);
        Hud.updateMonsterNumText(player.monsterNum);
        Hud.updateBossTimerText();
        GameObjectRef.BackButton.gameObject.SetActive(false);
        GenerateNewMonster();
        if (player.level > 1) {
            Game.SetMusicMode(false);
        }
    }

    static void HandleBossVictory() {
        AnalyticsManager.LogBossVictory();
        currentCoroutine = Game.StartChildCoroutine(HandleBossVictoryCoroutine());
    }

    /// <summary>
    /// The retreat leaves monsterNum untouched, so the boss stays unlocked and its button returns.
    /// </summary>
    static IEnumerator HandleBossVictoryCoroutine() {
        yield return new WaitForSeconds((float)GameDataManager.GetGameTuning().Get("monster_death_delay") / timeMultiplier);
        ReturnToPreviousLevel();
        SetBossAvailable();
        GameObjectRef.BackButton.gameObject.SetActive(false);
        GenerateNewMonster();
        Game.SetMusicMode(false);
    }

    /// <summary>
    /// Example: a 30 s tuned timer plus a 5 s bonus arms 35. Once bossTimer leaves -1,
    /// IsCurrentMonsterBoss is true, and the back button replaces the advance button for the fight.
    /// </summary>
    public static void AdvanceToBossLevel() {
        player.level++;
        Save();
        bossTimer = (double)GameDataManager.GetGameTuning().Get("boss_timer") + BonusManager.GetBossTimerIncreaseBonus();
        AnalyticsManager.LogLevelAchieved();

        Hud.updateLevelText(player.level);
        Hud.updateMonsterNumText();
        Hud.updateBossTimerText(bossTimer);

        GameObjectRef.BackButton.gameObject.SetActive(true);
        SetBossUnavailable();

        GenerateNewMonster();

        Game.SetMusicMode(true);
    }

    static void ReturnToPreviousLevel() {
        player.level--;
        Save();
        bossTimer = BOSS_TIMER_DISABLED;

        Hud.updateLevelText(player.level);
        Hud.updateMonsterNumText();
        Hud.updateBossTimerText();
    }

    public static bool IsCurrentMonsterBoss() {
        return bossTimer != BOSS_TIMER_DISABLED;
    }

    /// <summary>
    /// Tutorial data overrides the choice, and a boss's id is saved to player. Refilling health and
    /// clearing isBattleOver reopens the damage loop in Update.
    /// </summary>
    public static void GenerateNewMonster() {
        Game.CancelBattleCoroutines();
        if (FtueManager.onFTUElevel()) {
            activeMonster = GameDataManager.GetMonsters().Get(FtueManager.getCurrentData().monsterId);
        }
        else if (Formulas.IsBossLevel(player.level)) {
            activeMonster = ZoneManager.GenerateBossMonster();
            player.bossId = activeMonster.id;
            Save();
        }
        else {
            activeMonster = ZoneManager.GenerateMonster();
        }

        maxHealth = Formulas.GetMonsterHealth(player.level);
        health = maxHealth;
        isBattleOver = false;
        if (Formulas.IsBossLevel(player.level) && player.dropsDust) {
            double newRoundedDust = Formulas.GetBossDustReward(player.level);
            Hud.updateNameText(
                activeMonster.name +
                " <color=#47b5ff>(" + Formulas.FormatValue(newRoundedDust) + " Mystic Dust)</color>");
        }
        else {
            Hud.updateNameText(activeMonster.name);
        }

        Hud.updateMaxHealthText(maxHealth);
        AnimationManager.UpdateMonster(activeMonster.id);
    }

    static void SetBossAvailable() {
        GameObjectRef.AdvanceToBossButton.gameObject.SetActive(true);
    }

    static void SetBossUnavailable() {
        GameObjectRef.AdvanceToBossButton.gameObject.SetActive(false);
    }

    static void UpdateBackground() {
        Sprite newSprite = Resources.Load<Sprite>("Backgrounds/" + Formulas.GetZone(player.level));
        GameObjectRef.BackgroundImage.sprite = newSprite;
    }

    /// <summary>
    /// If a reduced count drops below monsterNum while the boss button is hidden, monsterNum is
    /// clamped to the new count, so the shrink alone does not unlock the boss. Example: a count
    /// going from 10 to 8 with monsterNum 9 gives 8. While the button shows, the unlocked state is
    /// kept.
    /// </summary>
    public static void UpdateMonstersPerLevel() {
        if (player.monsterNum <= Formulas.GetMonstersPerLevel()) {
            Hud.updateMonsterNumText(player.monsterNum);
        }
        else if (GameObjectRef.AdvanceToBossButton.gameObject.activeSelf == false) {
            player.monsterNum = Formulas.GetMonstersPerLevel();
            Hud.updateMonsterNumText(player.monsterNum);
        }
    }
}
