using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class UpgradeManager : Manager {
	
	/// <summary>
	/// Holds one monster's upgrade rows, keyed by primaryKey; each call rebuilds it for the monster
	/// given.
	/// </summary>
	private static Map<string, UpgradeItem> upgradeItems;
	private static PlayerMonster playerMonster;
	
	public static void InitializeUpgradeButtons(int monsterGroupId, Transform upgradesList)
	{
		upgradeItems = new Map<string, UpgradeItem>();
		playerMonster = PlayerManager.GetPlayerMonsterByGroupId(monsterGroupId);

		// Upgrades come from the group of the monster's current evolution form.
		Monster monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
		List<Upgrade> upgrades = GameDataManager.GetUpgrades(monster.groupId);
		foreach( Upgrade upgrade in upgrades ) {
			UpgradeItem upgradeItem = new UpgradeItem(upgradesList, upgrade);
						
			// Each row ends in one of three states: owned, locked by level, or buyable.
			if(playerMonster.upgrades.Contains(upgrade.primaryKey)) {
				//You already own this upgrade. Disable button and update title.
				upgradeItem.GetBuyButton().Hide();
				upgradeItem.SetDescriptionOverflow();
			} else if(upgrade.monsterLevel > playerMonster.level) {
				//Level not high enough to even see this upgrade
				upgradeItem.GetBuyButton().Hide();
				upgradeItem.SetDescriptionOverflow();
				upgradeItem.SetUnlockLevelText(upgrade.monsterLevel);
			} else {
				double cost = GetUpgradeCost(upgrade);
				upgradeItem.SetCost(cost);
				// Need to copy the upgrade to a local variable so that the reference doesn't
				// get overwriting in the next foreach loop below.
				Upgrade localUpgrade = ObjectCopier.Clone(upgrade);
				upgradeItem.GetBuyButton().Get().onClick.AddListener(() => { BuyUpgrade(localUpgrade); });
				
				// A button disabled here is re-enabled only when this list is built again.
				if(cost > player.exp) {
					upgradeItem.GetBuyButton().Disable();
				}
			}
			upgradeItems.Add(upgrade.primaryKey, upgradeItem);
		}
	}
	
	public static bool IsUpgradeUnlocked(int monsterLevel, Upgrade upgrade)
	{
		return (monsterLevel >= upgrade.monsterLevel);
	}

	/// <summary>
	/// Buys the upgrade.
	/// </summary>
	/// <param name="upgrade">Upgrade.</param>
	private static void BuyUpgrade(Upgrade upgrade)
	{
		if (upgrade == null) {
			Log.Error ("Could not purchase ability. upgrade is null for monster " + playerMonster.groupId);
			return;
		}

		UpgradeItem upgradeItem = upgradeItems.Get(upgrade.primaryKey);
		if (upgradeItem == null) {
			Log.Error ("upgradeItem is null for primaryKey: " + upgrade.primaryKey + ", " + upgradeItems.GetKeyDebugString());
			return;
		}
		
		// Affordability and ownership are rechecked because the click can come long after the row
		// was built.
		double cost = GetUpgradeCost(upgrade);
		if(cost > player.exp)
		{
			Log.Error ("Could not purchase ability. Cost is " + cost + " but player exp is " + player.exp);
			upgradeItem.GetBuyButton().Disable();
			return;
		}
		
		if (playerMonster.upgrades.Contains(upgrade.primaryKey))
		{
			// disable button and set upgraded status i.e. update title
			upgradeItem.GetBuyButton().Hide();
			upgradeItem.SetDescriptionOverflow();
			Log.Error("Player already has upgrade for primaryKey: " + upgrade.primaryKey);
			return;
		}

		// Exp is deducted and the upgrade recorded and saved before any UI or buff changes.
		PlayerManager.DecreaseExp(cost);
		playerMonster.upgrades.Add(upgrade.primaryKey);
		player.numUpgradesPurchased++;
		Save();
		// disable button and set upgraded status i.e. update title
		upgradeItem.GetBuyButton().Hide();
		upgradeItem.SetDescriptionOverflow();
		UpdateUpgradeButtons();
		AchievementManager.onUpgradePurchased(player.numUpgradesPurchased);
		// Multiplier buffs compound across purchases, while crit chance and tap-from-DPS add up.
		UpdateBuffFromUpgrade(upgrade);
		Game.CalcDps();
		HeroesManager.SetSkillItemPurchased(upgrade);
		AnalyticsManager.LogAbilityPurchase(playerMonster, upgrade);
	}
	
	private static void UpdateBuffFromUpgrade(Upgrade upgrade)
	{
		switch(upgrade.type) {
		case Upgrade.Type.click_dps:
		case Upgrade.Type.self_dps:
			HeroesManager.UpdateHeroDpsDisplay(upgrade.groupId);
			break;
		case Upgrade.Type.global_dps:
			// globally bump up dps multiplier
			HeroesManager.globalDpsMultiplier *= Formulas.GetMultiplierFromPercentage(upgrade.percent);
			HeroesManager.UpdateHeroDpsDisplay();
			break;
		case Upgrade.Type.monster_xp:
			HeroesManager.globalMonsterXPMultiplier *= Formulas.GetMultiplierFromPercentage(upgrade.percent);
			break;
		case Upgrade.Type.tap_crit_chance:
			HeroesManager.criticalTapChance += upgrade.percent;
			break;
		case Upgrade.Type.tap_crit_dmg:
			HeroesManager.criticalTapDamageMultiplier *= Formulas.GetMultiplierFromPercentage(upgrade.percent);
			break;
		case Upgrade.Type.tap_dmg_dps:
			HeroesManager.tapDamageFromDps += upgrade.percent;
			break;
		default:
			Log.Error("Unknown UpgradeBuff " + upgrade.type);
			break;
		}
	}
	
	/// <summary>
	/// Updates the upgrade buttons. If the player does not have enough exp to purchase an upgrade,
	/// disable it.
	/// </summary>
	private static void UpdateUpgradeButtons()
	{
		// Only disables rows; a row never becomes buyable again here when exp rises.
		foreach (KeyValuePair<string, UpgradeItem> entry in upgradeItems.GetEnumerator()) {
			
			UpgradeItem upgradeItem = entry.Value;
			double cost = GetUpgradeCost(upgradeItem.upgrade);
			if(cost > player.exp) {
				upgradeItem.GetBuyButton().Disable();
			}
		}
	}
	
	/// <summary>
	/// Gets the upgrade cost.
	/// </summary>
	/// <returns>The upgrade cost.</returns>
	/// <param name="upgrade">Upgrade.</param>
	private static double GetUpgradeCost(Upgrade upgrade)
	{
		// Cost always uses the form 1 base cost, rounded up, e.g. 120 × 1.01 = 121.2 gives 122.
		Monster monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(upgrade.groupId, 1);
		return Math.Ceiling(monster.baseCost * upgrade.costMultiplier);
	}
}
