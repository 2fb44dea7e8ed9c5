using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

class ZoneManager : Manager
{	
	/// <summary>
	/// Maps a zone number to the monsters that random encounters may pick.
	/// </summary>
	static Map<int, List<Monster>> validMonsters;

	public static void Initialize()
	{
		InitializeValidMonstersMap();
		PopulateValidMonstersMap();
	}

	/// <summary>
	/// Rebuilds the lists from scratch, dropping any monsters added since.
	/// </summary>
	public static void Redraw()
	{
		Initialize();
	}

	private static void InitializeValidMonstersMap()
	{
		validMonsters = new Map<int, List<Monster>>();
		// Zones are assumed numbered 1 to Size; another number has no list here.
		for (int i = 1; i <= GameDataManager.GetZones().Size(); i++) {
			validMonsters.Add (i, new List<Monster>());
		}
	}

	/// <summary>
	/// This is constructed for quick lookups when fetching a monster given the zone.
	/// </summary>
	private static void PopulateValidMonstersMap()
	{
		//For the evolution form 1
		foreach(KeyValuePair<int, List<Monster>> zoneAndMonsters in GameDataManager.GetZones().GetEnumerator()) {
			int zoneNumber = zoneAndMonsters.Key;
			List<Monster> monsters = zoneAndMonsters.Value;

			foreach (Monster monster in monsters){
				if (monster.id == 0){
					continue;
				}
				
				if (monster.evolutionForm > 1){
					continue;
				}
				
				//Allow monsters from unlocked group
				if (IsMonsterUnlocked(monster)){
					validMonsters.Get(zoneNumber).Add(monster);
					continue;
				}else if (monster.evolutionForm == 1 && validMonsters.Get(zoneNumber).Count < 6) { //And pray the player evolution form 1 monsters will be more than 6 (locked really quick)
					validMonsters.Get(zoneNumber).Add(monster);
					continue;
				}
			}
		}
		//For other evolution form
		foreach(KeyValuePair<int, List<Monster>> zoneAndMonsters in GameDataManager.GetZones().GetEnumerator()) {
			int zoneNumber = zoneAndMonsters.Key;
			List<Monster> monsters = zoneAndMonsters.Value;
			
			foreach (Monster monster in monsters){
				if (monster.evolutionForm == 1){
					continue;
				}
				
				//Allow monsters from unlocked group
				if (IsMonsterUnlocked(monster)){
					validMonsters.Get(zoneNumber).Add(monster);
					continue;
				}else if (monster.evolutionForm == 1 && validMonsters.Get(zoneNumber).Count < 6) { //And pray the player evolution form 1 monsters will be more than 6 (locked really quick)
					validMonsters.Get(zoneNumber).Add(monster);
					continue;
				}
			}
		}
	}
	
	//Determines whether we should allow the monster to be added to ValidMonsters
	private static bool IsMonsterUnlocked(Monster monster)
	{
		return PlayerMonsterManager.IsMonsterUnlocked(monster);
	}
	
	/// <summary>
	/// Adds to every zone of the monster with no duplicate check.
	/// </summary>
	public static void OnEvolve(Monster monster)
	{
		if(IsMonsterUnlocked(monster))
		{
			List<int> zones = GameDataManager.GetMonsterZones(monster.id);
			foreach(int zone in zones)
			{
				validMonsters.Get(zone).Add(monster);
			}
		}
	}

	//This is for Codex buy new monster
	public static void onHeroUnlock(Monster monster)
	{
		if(IsMonsterUnlocked(monster))
		{
			List<int> zones = GameDataManager.GetMonsterZones(monster.id);
			foreach(int zone in zones)
			{
				// Keeps each monster once per zone, so a repeat unlock does not raise its pick
				// chance.
				if (!validMonsters.Get(zone).Contains(monster))
					validMonsters.Get(zone).Add(monster);
			}
		}
	}
	
	public static Monster GenerateMonster()
	{
		int zone = Formulas.GetZone(player.level);
		// The zone list must be non-empty; the upper bound of Random.Range is exclusive.
		return validMonsters.Get(zone)[UnityEngine.Random.Range(0, validMonsters.Get(zone).Count)];
	}
	
	public static Monster GenerateBossMonster()
	{
		// player.level is at the probably boss level, so generate Ftue accordingly
		if (FtueManager.onFTUEBoss()) {
			Ftue ftue = FtueManager.getData(player.numTimesAscended, player.level, 1);
			return GameDataManager.GetMonsters().Get(ftue.monsterId);
		} else if (player.bossId > 0) {
			return GameDataManager.GetMonsters().Get(player.bossId);
		}

		player.dropsDust = Formulas.RollDropsDust(player);
		
		if (player.dropsDust)
		{
			// If the player rolled to drop dust and will get to kill this boss, reset the no dust
			// because the bonus will go unused.
			player.noDustStreakCount = 0;
		}
		else
		{
			player.noDustStreakCount++;
		}
		
		// Saved before the pick, so the roll and streak persist even if the boss is not finished.
		PlayerModel.Save();

		int zone = Formulas.GetZone(player.level);
		// Bosses come from all monsters of the zone, not the valid-monster lists.
		List<Monster> monsters = GameDataManager.GetZones().Get(zone);
		Monster monster = monsters[UnityEngine.Random.Range(0, monsters.Count)];
		PlayerMonster playerMonster = PlayerManager.GetPlayerMonsterByGroupId(monster.groupId);
		if(playerMonster == null || !playerMonster.caught)
		{
			return GameDataManager.GetMonsterByGroupIdEvolutionForm(monster.groupId, 1);
		}
		// A caught monster appears one form higher, capped at 3, e.g. form 2 gives 3 and form 3
		// stays 3.
		monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(monster.groupId,Math.Min(3,playerMonster.evolutionForm+1));
		return monster;
	}
}
