using System;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Builds and updates the hero list UI. All state is static, and Redraw rebuilds it from scratch.
/// </summary>
public class HeroesManager : Manager {

	// Used by achievmentmanager to update hero list
	public static Map<int, HeroItem> heroItems;

  // Event when player is changed
  public class PlayerMonsterLevelUpArgs : EventArgs
  {
    public PlayerMonster playerMonster { get; set; }
  }

  // static event that is fired when player is changed
  public static event EventHandler<PlayerMonsterLevelUpArgs> PlayerMonsterLevelUp;

  // Group id of the hero that can evolve, 0 when none
  private static int evolutionGroupId = 0;

  // ************** Multipliers ****************
  private static int levelUpFactor = 1;
  public static double globalDpsMultiplier;
  public static double globalMonsterXPMultiplier;
  public static double criticalTapChance;
  public static double criticalTapDamageMultiplier;
  public static double tapDamageFromDps;

  public static void Initialize() {
    // load all the permenant buffs
    CalculateGlobalBuffMultipliers();

    // player monster list must be initialized before ui
    InitializePlayerMonsterButtons();

    // find which hero to evolve
    CheckHeroEvolveState();

    RegisterListeners();
	}
  
  private static void RegisterListeners() {
    // Evolution button on main screen
    GameObjectRef.EvolutionButton.onClick.RemoveListener(OpenEvolutionDialog);
    GameObjectRef.EvolutionButton.onClick.AddListener(OpenEvolutionDialog);
  
    // Button to toggle the level up
    Button levelUpFactorButton = GameObjectRef.HeroLevelUpFactorButton.GetComponent<Button>();
    levelUpFactorButton.onClick.RemoveListener(ToggleLevelUpFactor);
    levelUpFactorButton.onClick.AddListener(ToggleLevelUpFactor);
  }

	/// <summary>
	/// Initializes the UI containing the list of player monster buttons (or heroes), upgrades, and their evolution menu.
	/// </summary>
	private static void InitializePlayerMonsterButtons()
	{
    // Reset hero item map
    heroItems = new Map<int, HeroItem>();

    // for every hero that exists in DB, create a UI for it if the player has it unlocked, or a UI for an unkown hero if not.
    for (int monsterGroupId = 0; monsterGroupId <= GameDataManager.GetNumMonsterGroups(); monsterGroupId++)
    {
      HeroItem heroItem = new HeroItem(monsterGroupId);

      PlayerMonster playerMonster = player.GetPlayerMonsterByGroupId(monsterGroupId);
      if (playerMonster == null) {
        Log.Error("Unknown playerMonster: " + monsterGroupId);
        // A skipped group gets no heroItems entry.
        continue;
      }
      Monster monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
      double cost = Formulas.GetCost(playerMonster, monster, levelUpFactor);
      // A for-loop variable is one variable shared by every lambda made in the loop, so each click
      // handler captures this per-iteration copy instead.
      int monsterGroupIdTemp = monster.groupId;

      // Heroes can have different monster sprites that have different names due to evolution, but they should always have the same ability
      if (monsterGroupId == 0) {
        // Group 0 uses the plain damage icon
        heroItem.SetImage(Resources.Load<Sprite>("Icons/Damage"));
      } else {
        heroItem.SetImage(IconManager.GetMonsterAtlas().GetSprite(monster.internalName));
      }
      heroItem.SetAbilitySprite(monster);
      heroItem.SetCost(cost);

      if (playerMonster.caught) {
        heroItem.SetName(monster.name);
        heroItem.SetLevel(playerMonster.level);
        heroItem.SetDps(Formulas.GetDps(player, playerMonster, monster));
        heroItem.ToggleLevelUpText();

        // Now go back and add skills that have already been purchased
        CheckHeroUpgradeButtons(monsterGroupId, heroItem);

        // When hero image is pressed, open hero detail sheet
        heroItem.GetHeroItemButton().onClick.AddListener(() => OpenMonsterDialog(monsterGroupIdTemp));
      } else {
        heroItem.SetImageUnknown();
        heroItem.ToggleCatchText();

        if (playerMonster.visibleInHeroList == false) {
          heroItem.SetActive(false);
        }
      }

      // lock or unlock purchase button
      if (cost > player.exp) {
        heroItem.GetLevelUpButton().Disable();
      }

      heroItem.GetLevelUpButton().Get().onClick.AddListener(() => UpgradeHero(monsterGroupIdTemp));

      // Attach the hero to the list
      heroItems.Add(monsterGroupId, heroItem);
    }
  }

  // Destroys old hero anim objects in order to animate new 
  public static void Redraw() {
    // destroy all old hero anim objects
    foreach (Transform child in GameObjectRef.HeroesList.transform)
    {
      // Destroy takes effect at the end of the frame, so the old children still exist while
      // Initialize rebuilds the list.
      UnityEngine.Object.Destroy(child.gameObject);
    }

    // redraw
    Initialize();
  }
  
  /// <summary>
  /// Opens the monster dialog, which allows the player to see everything about a certain monster,
  /// purchase them, and equip monster upgrades.
  /// </summary>
  /// <param name="monsterGroupId">Monster group identifier.</param>
  private static void OpenMonsterDialog(int monsterGroupId)
  {
    DialogManager.ShowHeroInfoDialog(monsterGroupId);
  }

  private static void UpgradeHero(int monsterGroupId)
  {
    PlayerMonster playerMonster = player.GetPlayerMonsterByGroupId(monsterGroupId);
    if (playerMonster == null) {
      Log.Error("Could not upgrade hero. Failed to load playerMonster with monsterGroupId " + monsterGroupId);
      return; // Do nothing - monster does not exist
    }

    HeroItem heroItem = heroItems.Get(monsterGroupId);
    Monster monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
    // Cost is taken at the current level before the level rises by levelUpFactor, for example 5 to
    // 15 with factor 10.
    double cost = Formulas.GetCost(playerMonster, monster, levelUpFactor);

    // Do nothing - player cannot afford monster
    if (cost > player.exp) {
      Log.Error("Could not upgrade hero. Cost is " + cost + " but player exp is " + player.exp);
      heroItem.GetLevelUpButton().Disable();
      return;
    }

    int currentLevel = playerMonster.level;
    playerMonster.level += levelUpFactor;

    // Group 0 does not count toward numMonstersLeveledUp or maxLevelHero.
    if (monsterGroupId > 0) {
      player.numMonstersLeveledUp += levelUpFactor;
      if (playerMonster.level > player.maxLevelHero) {
        player.maxLevelHero = playerMonster.level;
      }
    }

    // Re-calculating the perm upgrades here
    if (player.hasUnlockedPermUgrades) {
      List<Upgrade> upgrades = GameDataManager.GetUpgrades(monsterGroupId); // upgrades indexed from 0
      foreach(Upgrade upgrade in upgrades){
        // Both bounds are inclusive. Going from level 5 to 15 counts owned upgrades whose
        // monsterLevel is 5 through 15.
        if (upgrade.monsterLevel < currentLevel || upgrade.monsterLevel > playerMonster.level) {
          continue;
        }
        if (playerMonster.upgrades.Contains(upgrade.primaryKey)) {
          player.numUpgradesPurchased++;
        }
      }
      AchievementManager.onUpgradePurchased(player.numUpgradesPurchased);
    }

    Manager.Save();
    PlayerManager.DecreaseExp(cost, false);

    if (monsterGroupId > 0) {
      AchievementManager.onMonsterLevelUp(player.numMonstersLeveledUp, playerMonster.level);
    }
   
    // Update the UI to relect all changes
    heroItem.SetLevel(playerMonster.level);
    heroItem.SetDps(Formulas.GetDps(player, playerMonster, monster));
    // The displayed cost is refreshed for the next purchase at the new level.
    heroItem.SetCost(Formulas.GetCost(playerMonster, monster, levelUpFactor));
    if (playerMonster.caught == false) {
      // Leveling an uncaught monster catches it.
      PlayerMonsterManager.CatchMonster(monster.id, PlayerMonsterManager.CatchReason.LevelUp, false, false, false);
    }

    Game.CalcDps();

    // Do upgrade checks
    CheckHeroUpgradeButtons(monsterGroupId, heroItem);
    CheckHeroEvolveState();

    // notify of the change so subscribers fire
    PlayerMonsterLevelUp(null, new PlayerMonsterLevelUpArgs() { playerMonster = playerMonster });
  }

  private static void CheckHeroUpgradeButtons(int monsterGroupId, HeroItem heroItem) {
    PlayerMonster playerMonster = player.GetPlayerMonsterByGroupId(monsterGroupId);
    List<Upgrade> upgrades = GameDataManager.GetUpgrades(monsterGroupId); // upgrades indexed from 0
    int numHeroUpgrades = heroItem.GetAbilityCount();

    foreach(Upgrade upgrade in upgrades){
      // Skills already on the item are skipped by order. The first locked upgrade ends the loop,
      // so skills are appended in order without gaps.
      if (upgrade.order <= numHeroUpgrades) continue;
      if (UpgradeManager.IsUpgradeUnlocked(playerMonster.level, upgrade)) {
        if (playerMonster.upgrades.Contains(upgrade.primaryKey)) {
          heroItem.AddSkill(new HeroSkillItem(true, upgrade.order));
        } else {
          heroItem.AddSkill(new HeroSkillItem(false, upgrade.order));
        }
      } else {
        break;
      }
        
    }
  }

  public static void SetSkillItemPurchased(Upgrade upgrade) {
    HeroItem heroItem = heroItems.Get(upgrade.groupId);
    // The child index equals order-1 because CheckHeroUpgradeButtons appends skills in ascending
    // order.
    Transform heroSkillItem = heroItem.GetSkillsPanel().GetChild(upgrade.order-1);
    heroSkillItem.GetComponent<Image>().color = GameConstants.color_white;
    heroSkillItem.Find("Icon").GetComponent<Image>().color = GameConstants.color_white;
  }

	private static void EvolveHero(int groupId)
	{
    Log.Info("Evolving monster " + groupId);
    PlayerMonster playerMonster = player.GetPlayerMonsterByGroupId(groupId);
    Monster currentMonster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
    AnalyticsManager.LogMonsterEvolve(playerMonster);
    playerMonster.evolutionTokens -= currentMonster.evolutionTokenCost;
    playerMonster.evolutionForm++;
    player.numMonstersEvolved++;

    Manager.Save();
    // Cleared before CheckHeroEvolveState so another evolvable hero can be found. The button is
    // hidden first and re-shown only if one qualifies.
    evolutionGroupId = 0;
    GameObjectRef.EvolutionButton.gameObject.SetActive(false);
    CheckHeroEvolveState();
    Game.CalcDps();
    AchievementManager.onMonsterEvolve(player.numMonstersEvolved);

    // Read after evolutionForm++, so this is the evolved monster.
    Monster nextMonster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
    HeroItem heroItem = heroItems.Get(nextMonster.groupId);
    heroItem.SetImage(IconManager.GetMonsterAtlas().GetSprite(nextMonster.internalName));
    heroItem.SetName(nextMonster.name);
    heroItem.SetDps(Formulas.GetDps(player, playerMonster, nextMonster));
    ZoneManager.OnEvolve(nextMonster);

    DialogManager.ShowOneButtonImageDialog("Congratulations! " + currentMonster.name + " evolved into " + nextMonster.name + "!", nextMonster.internalName);
	}

	private static void OpenEvolutionDialog()
	{
    PlayerMonster playerMonster = player.GetPlayerMonsterByGroupId(evolutionGroupId);
    Monster currentMonster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
    Map<string, string> tokens = new Map<string, string>();
    tokens.Add("$monsterName", currentMonster.name);

    DialogManager.ShowTwoButtonImageDialog(
      GameDataManager.getMessage("evo", "ask_evo_dialog", "description", tokens),
      currentMonster.internalName,
      delegate() { EvolveHero(evolutionGroupId); }
    );
	}

  public static void CheckHeroEvolveState() {
    // Don't check if already found a hero that's evolvable
    if (evolutionGroupId > 0) {
      return;
    }
    foreach (PlayerMonster playerMonster in player.monstersList) {
      // skip newbie hero and maxed out heroes
      if (playerMonster.groupId == 0 || playerMonster.evolutionForm == 3) {
        continue;
      }
      Monster currentMonster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);

      // With a token cost, the hero needs both enough tokens and the evolution level; with no
      // cost, only the level. The loop does not stop, so the last qualifying hero in monstersList
      // wins.
      if (currentMonster.evolutionTokenCost > 0 && playerMonster.evolutionTokens >= currentMonster.evolutionTokenCost && playerMonster.level >= currentMonster.getEvolutionLevel()) {
        evolutionGroupId = playerMonster.groupId;
        GameObjectRef.EvolutionButton.gameObject.SetActive(true);
      } else if (currentMonster.evolutionTokenCost == 0 && playerMonster.level >= currentMonster.getEvolutionLevel()) {
        evolutionGroupId = playerMonster.groupId;
        GameObjectRef.EvolutionButton.gameObject.SetActive(true);
      }
		}
  }

  // Changes color of buttons to reflect whether or not player has enough
  public static void CheckHeroItemButtons() {
    // for each hero in the UI, enable or disable its purchase button based on if the player has enough exp to buy it
    foreach (KeyValuePair<int, HeroItem> pair in heroItems.GetEnumerator()) {
      int monsterGroupId = pair.Key;
      HeroItem heroItem = pair.Value;

      PlayerMonster playerMonster = player.GetPlayerMonsterByGroupId(monsterGroupId);
      if (playerMonster == null) continue;
      Monster monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
      
      checkHeroItemButton(playerMonster, monster, heroItem.GetLevelUpButton());
    }
  }

  private static void checkHeroItemButton(PlayerMonster playerMonster, Monster monster, GameButton button) {
    if (Formulas.GetCost(playerMonster, monster, levelUpFactor) > player.exp) {
      button.Disable();
    } else {
      button.Enable();
    }
  }

  public static void SetPlayerHeroItemActive(PlayerMonster playerMonster) {
    Monster monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
    HeroItem heroItem = heroItems.Get(playerMonster.groupId);
    heroItem.SetActive(true);
    heroItem.ResetImageColor();

    heroItem.SetName(monster.name);
    heroItem.SetLevel(playerMonster.level);
    heroItem.SetDps(Formulas.GetDps(player, playerMonster, monster));
    heroItem.SetCost(Formulas.GetCost(playerMonster, monster, levelUpFactor));
    heroItem.GetLevelUpButton().Show();
    heroItem.ToggleLevelUpText();
    checkHeroItemButton(playerMonster, monster, heroItem.GetLevelUpButton());

    int monsterGroupId = monster.groupId;
    heroItem.GetHeroItemButton().onClick.AddListener(() => OpenMonsterDialog(monsterGroupId));

    CheckHeroUpgradeButtons(playerMonster.groupId, heroItem);

    // Make sure all heroes leading up to this one are visible
    for(int i = 1; i < playerMonster.groupId; i++) {
      HeroItem hero = heroItems.Get(i);
      
      if (hero.IsActive() == true) continue;
      
      hero.SetActive(true);
      PlayerMonster playerMonsterToChange = player.GetPlayerMonsterByGroupId(i);

      playerMonsterToChange.MarkVisible();
      Manager.Save();
    }
  }

  public static double GetDps() {
    double dps = 0;
    
    foreach (PlayerMonster playerMonster in player.monstersList) {
      // Skip 0 mäjimon
      if (playerMonster.groupId == 0 || playerMonster.level <= 0) {
        continue;
      }
      dps += Formulas.GetDps(player, playerMonster);
    }
    return dps;
  }

  // Updates heroes becasue was bought / sold / monster bonus pruchased / something)
  public static void UpdateHeroCostDisplay(){
    foreach (int monsterGroupId in heroItems.GetKeys()) {
      UpdateHeroCostDisplay(monsterGroupId);
    }
  }

  private static void UpdateHeroCostDisplay(int monsterGroupId) {
    PlayerMonster playerMonster = player.GetPlayerMonsterByGroupId(monsterGroupId);
    Monster monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
    HeroItem heroItem = heroItems.Get(monsterGroupId);

    heroItem.SetCost(Formulas.GetCost(playerMonster, monster, levelUpFactor));
  }

  public static void UpdateHeroDpsDisplay() {
    foreach (int monsterGroupId in heroItems.GetKeys()) {
      UpdateHeroDpsDisplay(monsterGroupId);
    }
  }

  public static void UpdateHeroDpsDisplay(int monsterGroupId) {
    PlayerMonster playerMonster = player.GetPlayerMonsterByGroupId(monsterGroupId);
    Monster monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(playerMonster.groupId, playerMonster.evolutionForm);
    HeroItem heroItem = heroItems.Get(monsterGroupId);

    double dps = Formulas.GetDps(player, playerMonster, monster);
    // A DPS of zero leaves the previously shown value in place.
    if (dps > 0) {
      heroItem.SetDps(dps); // no need to set how to gain value - it's set the first time
    }
  }

  public static double GetTotalHeroLevel() {
    double totalLevelMonsters = 0;
    foreach (PlayerMonster playerMonster in player.monstersList) {
      // Skip 0 mäjimon
      if (playerMonster.groupId > 0) {
        totalLevelMonsters += playerMonster.level;
      }
    }
    return totalLevelMonsters;
  }

  public static double GetTotalAbilityLevel() {
    double totalAbilityLevel = 0;
    foreach (PlayerMonster playerMonster in player.monstersList) {
      totalAbilityLevel += playerMonster.upgrades.Count;
    }
    return totalAbilityLevel;
  }

  // Recalculates all permenant buff bonus multipliers. Meant to be called once when new player is initialized / when app is started
  private static void CalculateGlobalBuffMultipliers() {
    // default values
    HeroesManager.globalDpsMultiplier = 1;
    HeroesManager.globalMonsterXPMultiplier = 1;
    HeroesManager.criticalTapChance = 0;
    HeroesManager.criticalTapDamageMultiplier = 2;
    tapDamageFromDps = 0;

    // Create a one dimentional list of upgrades because it's easier to search because I know the internal name to search by
    Map<string, Upgrade> oneDimentionalUpgrade = GameDataManager.GetUpgradesFlat();

    foreach (PlayerMonster playerMonster in player.monstersList) {
      foreach (string upgradeInternalName in playerMonster.upgrades) {
        Upgrade upgrade = oneDimentionalUpgrade.Get(upgradeInternalName);

        // Upgrade keys that are not in the game data are ignored.
        if (upgrade == null) continue;

        if (upgrade.type == Upgrade.Type.global_dps) {
          // Multiplier upgrades compound by multiplication, while crit chance and
          // tap-damage-from-DPS add percentages.
          globalDpsMultiplier *= Formulas.GetMultiplierFromPercentage(upgrade.percent);
        } else if (upgrade.type == Upgrade.Type.monster_xp) {
          globalMonsterXPMultiplier *= Formulas.GetMultiplierFromPercentage(upgrade.percent);
        } else if (upgrade.type == Upgrade.Type.tap_crit_chance) {
          HeroesManager.criticalTapChance += upgrade.percent;
        } else if (upgrade.type == Upgrade.Type.tap_crit_dmg) {
          HeroesManager.criticalTapDamageMultiplier *= Formulas.GetMultiplierFromPercentage(upgrade.percent);
        } else if (upgrade.type == Upgrade.Type.tap_dmg_dps) {
          tapDamageFromDps += upgrade.percent;
        } else if (upgrade.type == Upgrade.Type.self_dps || upgrade.type == Upgrade.Type.None) {
          // self_dps should not affect global multipliers
          continue;
        } else {
          Log.Error("Unknown upgrade type " + upgrade.type);
        }
      }
    }
  }

  private static void ToggleLevelUpFactor() {
    if (HeroesManager.levelUpFactor == 1) {
      HeroesManager.levelUpFactor = 10;
    } else if (HeroesManager.levelUpFactor == 10) {
      HeroesManager.levelUpFactor = 25;
    } else if (HeroesManager.levelUpFactor == 25) {
      HeroesManager.levelUpFactor = 100;
    } else if (HeroesManager.levelUpFactor == 100) {
      HeroesManager.levelUpFactor = 1000;
    } else if (HeroesManager.levelUpFactor == 1000) {
      HeroesManager.levelUpFactor = 1;
    } else {
      // Any unexpected value falls back to 1.
      Log.Error("Cannot find toggleLevelUpFactor next level");
      HeroesManager.levelUpFactor = 1;
    }
    // update UI
    GameObjectRef.HeroLevelUpFactorButton.transform.Find("Level Up Multiplier Text").GetComponent<Text>().text = HeroesManager.levelUpFactor + "x";
    // Costs and button states depend on levelUpFactor, so both are refreshed.
    CheckHeroItemButtons();
    UpdateHeroCostDisplay();
  }
}
