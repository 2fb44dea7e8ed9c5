/*
 * Brings a loaded player up to date. It repairs NaN dust, adds a PlayerMonster for each missing
 * monster group and a PlayerBonus for each missing bonus. It then runs each Migrations action from
 * the stored migrationVersion to the end, records the new version and saves. The fill-in steps run
 * first, so the numbered migrations see complete lists.
 */
using System.Collections.Generic;

public class MigrationManager
{
    public static void RunMigrations(Player player)
    {
        var migrations = new Migrations(player);

        FixBrokenPlayer(player);
        EnsurePlayerMonsterListHasAllMonsters(player, migrations);
        EnsurePlayerBonusListHasBonuses(player, migrations);

        // For example, stored version 4 with 6 actions runs indices 4 and 5, and a new player at 0
        // runs all of them.
        for (int i = player.migrationVersion; i < migrations.migrationActions.Length; i++)
        {
            migrations.migrationActions[i]();
        }

        // The version is set to the action count even when the stored value was higher.
        player.migrationVersion = migrations.migrationActions.Length;

        PlayerModel.Save();
    }

    private static void EnsurePlayerMonsterListHasAllMonsters(Player player, Migrations migrations)
    {
        foreach (KeyValuePair<int, Map<int, Monster>> group in GameDataManager.GetMonsterGroups().GetEnumerator())
        {
            int groupId = group.Key;

            if (player.GetPlayerMonsterByGroupIdOrDefault(groupId) == null)
            {
                // New entries go through HandleNewPlayerMonster, so group 0 starts out caught.
                var pm = new PlayerMonster(groupId);

                migrations.HandleNewPlayerMonster(pm);
                player.AddPlayerMonster(pm);
            }
        }
    }

    private static void EnsurePlayerBonusListHasBonuses(Player player, Migrations migrations)
    {
        foreach (KeyValuePair<int, Bonus> bonus in GameDataManager.GetBonuses().GetEnumerator())
        {
            int bonusId = bonus.Key;

            PlayerBonus pb = player.bonusList.Find(item => item.bonusId == bonusId);

            if (pb == null)
            {
                // Each missing bonus is added with 0 as its second argument.
                player.AddPlayerBonus(bonusId, 0);
            }
        }
    }

    private static void FixBrokenPlayer(Player player)
    {
        if (double.IsNaN(player.dustThisAscension))
        {
            player.dustThisAscension = 0;
        }
    }
}
