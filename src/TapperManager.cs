using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TapperManager : Manager{
	private static TapperItem levelUpTapper;
    private static int firstMonsterGroupId; //The player owns this monster only from the start. Adjust if this group id changed.
    private static DateTime lastFastTapper;

	//Has the player just caught 0 DPS monster and not bought or unlocked anything
	//We have to take into account the in-game bonus and 'available in-game exp' so the player won't feel like their progress is off totally when clicking on tapper.
    private static TapperItem ftueTapper = null;
	
	public static void Initialize()
	{
		RegisterListeners();
		// Pushes the first fast tapper past the last tap by the delay; the spawn interval in
		// CheckFTUETapper is counted from then.
		lastFastTapper = Game.lastTap + (TimeSpan)GameDataManager.GetGameTuning().Get("ftue_level_2_tapper_show_after_no_tap_seconds");
	}
	
	private static void RegisterListeners()
	{
		HeroesManager.PlayerMonsterLevelUp += OnPlayerMonsterLevelUp;
		PlayerManager.ExpGain += OnExpGain;
	}
	
	//This method will be called every FixedUpdate.
	public static void CheckFTUETapper()
	{
		// Runs only up to level 6 and before the first ascension.
		if(player.level > 6 || player.numTimesAscended > 0)
			return;
		
		TimeSpan timeElapsed = DateTime.Now - Game.lastTap;
		TimeSpan allowElapsedStep1 = (TimeSpan)GameDataManager.GetGameTuning().Get("ftue_tapper_show_after_no_tap_seconds");
		
		//Show FTUE Taper 1st arrow if player have not tap for a while
		if (timeElapsed > allowElapsedStep1 && ftueTapper == null){
			ftueTapper = new TapperItem(false, null);
		}
		
		timeElapsed = DateTime.Now - lastFastTapper;
		allowElapsedStep1 = (TimeSpan)GameDataManager.GetGameTuning().Get("ftue_level_2_tapper_spawn_interval");
		
		// These tappers are not stored here, so nothing in this class removes them.
		if (timeElapsed > allowElapsedStep1){
			TapperItem tapper = new TapperItem(true, null);
			tapper.RandomizeAchor();
			lastFastTapper = DateTime.Now;
		}
	}
	
	//A method to determine whether we should show the FTUE arrow at the level up button for the 1st monster (at first login)
	private static bool ShouldSpawnFTUELevelUpTapper()
	{
		// Shows at most one arrow, only before any ascension, while DPS is zero and exp covers the
		// first level of the first monster.
		if(levelUpTapper != null || player.numTimesAscended != 0)
			return false;
		
		PlayerMonster pm = PlayerManager.GetPlayerMonsterByGroupId(firstMonsterGroupId);
		return Game.GetDps() <= 0 && player.exp >= Formulas.GetCost(pm, pm.GetMonster(), 1);
	}

	public static void OnExpGain(object sender, EventArgs e)
	{
		if(ShouldSpawnFTUELevelUpTapper()) {
			//Just in case...
			Game.StartChildCoroutine(CreateFTUELevelUpTapper());
		}
	}

	//Create an instance of FTUELevelUpTapper
	public static IEnumerator CreateFTUELevelUpTapper()
	{
		//Wait for some seconds so that we can see the level up effect. This is to prevent the tapper from hiding the level up effect.
		yield return new WaitForSeconds (4f);
		
		// Checked again after the wait, because the player may have leveled up or spent exp
		// meanwhile.
		if (ShouldSpawnFTUELevelUpTapper()){
			levelUpTapper = new TapperItem(false, HeroesManager.heroItems.Get(firstMonsterGroupId).GetGameObject().transform.Find("Level Up Button Panel").gameObject);
		}
	}

	//Invoked on every tap
	public static void OnTap()
	{
		//Destroy one of the FTUE Tapper if they are there
		if (ftueTapper != null){
			ftueTapper.Destroy();
			ftueTapper = null;
		}

		// With a 5 s delay and a 3 s interval, the next fast tapper appears more than 8 s after
		// this tap.
		lastFastTapper = DateTime.Now + (TimeSpan)GameDataManager.GetGameTuning().Get("ftue_level_2_tapper_show_after_no_tap_seconds");
	}

	//Invoked when a player's level up anything
	public static void OnPlayerMonsterLevelUp(object sender, HeroesManager.PlayerMonsterLevelUpArgs args)
	{
		// Leveling the first monster removes the arrow. Other level-ups remove it only if that
		// monster is still level 0 and no longer affordable.
		if(args.playerMonster.groupId == firstMonsterGroupId && levelUpTapper != null){
			levelUpTapper.Destroy();
			levelUpTapper = null;
		} else if (levelUpTapper != null) {
			PlayerMonster pm = PlayerManager.GetPlayerMonsterByGroupId(firstMonsterGroupId);
			//Can't level up the 1st monster anymore
			if(pm.level == 0 && player.exp < Formulas.GetCost(pm, pm.GetMonster(), 1)){
				levelUpTapper.Destroy();
				levelUpTapper = null;
			}
		}
	}
}
