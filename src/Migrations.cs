/*
 * Ordered one-time player data migrations. The index in migrationActions is the version
 * MigrationManager compares with player.migrationVersion. New actions therefore have to be
 * appended, since reordering or removing entries would shift which ones a saved player still runs.
 * HandleNewPlayerMonster is applied separately to monsters added during migration.
 */
using UnityEngine;
using System;

public class Migrations
{
    private Player player;
    public Action[] migrationActions;

    public Migrations(Player p)
    {
        player = p;

        migrationActions = new Action[]
        {
            SetupNewPlayer,
            ShowAllMonstersShadowed,
            FixPartialDustBalance,
            FixPartialDustBalanceStats,
            RefundBonus14,
            FixTapperEvo
        };
    }

    public void SetupNewPlayer()
    {
        player.numMonstersCaught = 0;
    }

    public void ShowAllMonstersShadowed()
    {
        foreach (PlayerMonster pm in player.monstersList)
        {
            pm.MarkVisible();
        }
    }

    public void FixPartialDustBalance()
    {
        // Rounds fractional dust up, for example 12.3 to 13.
        player.dust = Math.Ceiling(player.dust);
        player.dustThisAscension = Math.Ceiling(player.dustThisAscension);
    }

    public void FixPartialDustBalanceStats()
    {
        player.totalDustGained = Math.Ceiling(player.totalDustGained);
    }

    public void HandleNewPlayerMonster(PlayerMonster playerMonster)
    {
        if (playerMonster.groupId == 0)
        {
            playerMonster.MarkCaught();
        }
    }

    public void RefundBonus14()
    {
        foreach (PlayerBonus pb in player.bonusList)
        {
            if (pb.bonusId == 14)
            {
                // Adds 2^level dust for each bonus with id 14, for example 32 for level 5. The
                // bonus level itself is left unchanged.
                player.dust += Math.Pow(2, pb.level);
            }
        }
    }

    public void FixTapperEvo()
    {
        foreach (PlayerMonster pm in player.monstersList)
        {
            // Caps the evolution form of group 0 at 1.
            if (pm.groupId == 0 && pm.evolutionForm > 1)
            {
                pm.evolutionForm = 1;
            }
        }
    }
}
