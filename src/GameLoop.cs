/*
 * Reacts to game events for one player. A boss defeat catches the defeated monster through
 * PlayerMonsterManager, and each catch recomputes which monster group is next to catch. The
 * constructor picks the first uncaught monster in list order, and OnCatchMonster repeats the same
 * scan.
 */
using System;
using UnityEngine;


public class GameLoop : IGameLoop
{
	private Player player;
	/// <summary>
	/// Group id of the first uncaught monster in list order. It keeps its previous value (0 after
	/// construction) when every monster is caught.
	/// </summary>
	private int nextCatchGroupId;

	public GameLoop(Player p)
	{
		player = p;

		if (player != null)
		{
			// Both branches pick the first monster that is not caught, in list order, whatever its
			// visibility.
			foreach (PlayerMonster pm in player.monstersList)
			{				
				if (pm.visibleInHeroList && !pm.caught)
				{
					nextCatchGroupId = pm.groupId;
					break;
				}
				else if (!pm.caught)
				{
					nextCatchGroupId = pm.groupId;
					break;
				}
			}
		}
	}

	public void OnLevelDefeat(object sender, EventArgs e)
	{
		
	}

	public void OnExpGain(object sender, EventArgs e)
	{
        
	}

	public void OnPlayerMonsterLevelUp(object sender, HeroesManager.PlayerMonsterLevelUpArgs args)
	{
        
	}

	public void OnCatchMonster(object sender, PlayerMonsterManager.CatchMonsterArgs args)
	{
        foreach (PlayerMonster pm in player.monstersList)
		{				
			if (pm.visibleInHeroList && !pm.caught)
			{
				nextCatchGroupId = pm.groupId;
				break;
			}
			else if (!pm.caught)
			{
				nextCatchGroupId = pm.groupId;
				break;
			}
		}
	}

    public void OnBossDefeat(object sender, BattleManager.BossDefeatArgs args)
    {
		Monster monster = args.monster;
        // Catches with reason GameLoop and no candy popup. The caught dialog is delayed, and the
        // hero list scrolls to the new hero.
        PlayerMonsterManager.CatchMonster(monster.id, PlayerMonsterManager.CatchReason.GameLoop, false, true, true);
    }
}
