/*
 * Serializable container with one array per game data table, from monsters and zones to store
 * products, tuning values, messages and Ftue rows.
 */
using System;

[Serializable]
public class GameDataModel {
	public Monster[] monsters;
	public Zone[] zones;
	public Upgrade[] upgrades;
	public Bonus[] bonuses;
	public Achievement[] achievements; 
	public DropTable[] dropTables;
	public IAPProduct[] iapproducts;
	public Message[] messages;
	public StoreProduct[] storeproducts;
	public GameTuning[] gameTuning;
	public Ftue[] ftue;
	public MonsterDisplayData[] monsterDisplayData;
}
