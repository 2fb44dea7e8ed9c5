/*
 * Runs ascension. The button opens a confirmation above level 100, and Ascend wipes run progress,
 * banks this run's dust and, from the 25th ascension on, keeps monster upgrades, then saves and
 * redraws the game's views.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class AscensionManager : Manager {

    public static void Initialize()
    {
        GameObjectRef.AscensionButton.onClick.AddListener(ShowAscensionDialog);
    }

    static void Ascend()
    {
        // Logged before the reset, so both the log line and the event carry the pre-ascension
        // level.
        Log.Info("Ascending from level " + player.level);

        AnalyticsManager.LogAscension();

        player.level = 1;
        player.monsterNum = 1;
        player.numTimesAscended += 1;

        // The flag is set before the monster loop, so the 25th ascension itself already keeps
        // upgrades.
        if (!player.hasUnlockedPermUgrades && player.numTimesAscended >= 25)
        {
            player.hasUnlockedPermUgrades = true;
            DialogManager.ShowOneButtonDialog(string.Empty, "You have now unlocked permanent ability upgrades!", null);
        }

        player.bossId = 0;
        player.totalExpGainedThisAscension = 0;
        player.dropsDust = false;
        player.exp = 0;

        // Dust earned during this run is banked before its counter is zeroed.
        PlayerManager.IncreaseDust(player.dustThisAscension, false);

        player.dustThisAscension = 0;
        player.maxLevelHero = 0;
        player.lastAscensionTime = Formulas.GetTime();

        foreach (PlayerMonster playerMonster in player.monstersList)
        {
            playerMonster.level = 0;

            if (!player.hasUnlockedPermUgrades)
            {
                playerMonster.upgrades = new List<string>();
            }
        }

        // Saved before achievements and redraws, which read the reset state.
        Save();

        AchievementManager.onAscend(player.numTimesAscended);

        Game.CalcDps();
        Game.instance.RefreshHud();
        HeroesManager.Redraw();
        ZoneManager.Redraw();
        BattleManager.Redraw();
        AchievementManager.Redraw();
        Game.StartChildCoroutine(MenuManager.ScrollToNthHero(0));
    }

    static void ShowAscensionDialog() {
        // Level 101 or higher is needed; at exactly 100 the hint dialog appears instead.
        if (player.level > 100) {
            DialogManager.ShowTwoButtonDialog("Are you sure you want to ascend?", Strings.GetAscensionText(player.dustThisAscension), Ascend);
        } else {
            DialogManager.ShowOneButtonDialog(string.Empty, "Beat Level 100 to unlock ascension.", null);
        }
    }
}
