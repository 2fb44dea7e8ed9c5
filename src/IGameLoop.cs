/*
 * Handlers of the game loop; Game.Start subscribes each one to a battle, exp, hero level-up or
 * catch event.
 */
using System;

public interface IGameLoop
{
	void OnLevelDefeat(object sender, EventArgs e);
	void OnExpGain(object sender, EventArgs e);
	void OnPlayerMonsterLevelUp(object sender, HeroesManager.PlayerMonsterLevelUpArgs args);
	void OnCatchMonster(object sender, PlayerMonsterManager.CatchMonsterArgs args);
	void OnBossDefeat(object sender, BattleManager.BossDefeatArgs args);
}
