/*
 * Loads the bundled JSON game data once in Initialize and reindexes its arrays into static lookup
 * maps keyed by id, group, internal name or composite string keys. The getters hand back these
 * maps, or entries from them, directly, so Initialize must run before any getter. Monsters are
 * indexed first because the zone, drop table and display data passes look monsters up by id or
 * internal name. Tuning values are parsed by their declared type and may be passed through a
 * public static method of this class, found by name through reflection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Globalization;
using System.Reflection;
using Extensions;

public class GameDataManager {

  private static GameDataModel gameData;

  // <zoneId, List<monster= dictionary
  private static Map<int, List<Monster>> zonetoMonsterDict;

  // <monsterId, List<ZoneId> dictionary
  private static Map<int, List<int>> monsterToZoneDict;

  // <id, Monster> dictionary
  private static Map<int, Monster> monsterDict;

  // <groupId, <evolutionForm, Monster>> dictionary
  private static Map<int, Map<int, Monster>> monsterGroupDict;

  // <groupId, List<order, Upgrade>> dictionary
  private static Map<int, List<Upgrade>> upgradeDict;

  // <id, Bonus> dictionary
  private static Map<int, Bonus> bonusDict;

  // <internalName, DropTable> dictionary
  private static Map<string, DropTable> dropTableDict;

  private static Map<string, IAPProduct> iapProductDict;
  private static Map<string, Message> messageDict;
  private static Map<string, StoreProduct> storeProductDict;
  /// <summary>
  /// Values are boxed int, float, double or string, or whatever a tuning function returned, so
  /// callers must cast to the matching type.
  /// </summary>
  private static Map<string, object> gameTuningDict;
  private static Map<string, Ftue> ftueDict;
  private static Map<int, Achievement> achievementDict;
  private static Map<int, MonsterDisplayData> monsterDisplayDataDict;
  /// <summary>
  /// Holds the highest groupId seen, not a count of distinct groups: with groups 0 to 5 it is 5, so
  /// loops over groups must run up to and including it.
  /// </summary>
  private static int numMonsterGroups;
  private static int numAchievementGroups;

  public static int GetNumMonsterGroups() {
    return numMonsterGroups;
  }

  public static int GetNumAchievementGroups() {
    return numAchievementGroups;
  }

  public static Map<string, StoreProduct> GetStoreProducts() {
    return storeProductDict;
  }

  public static Map<string, IAPProduct> GetIapProducts() {
    return iapProductDict;
  }

  public static string getMessage(string type, string internalName, string key, Map<string, string> tokens=null)
  {
    try {
      // The data stores line breaks as the two characters backslash and n, which become real
      // newlines here. A missing key yields null from Get, and the catch below turns the resulting
      // exception into a placeholder string.
      string message = messageDict.Get(generateMessageKey(type, internalName, key)).message.Replace("\\n", "\n");
      // Possibly replace tokens in the message
      if (tokens != null) {
        foreach (KeyValuePair<string, string> token in tokens.GetEnumerator()) {
          message = message.Replace(token.Key, token.Value);
        }
      }
      return message;
    } catch (NullReferenceException e) {
      Log.Error(e.ToString());
      return "key " + generateMessageKey(type, internalName, key) + " not found";
    }
  }

  private static string generateMessageKey(string type, string internalName, string key)
  {
    return type + ":" + internalName + ":" + key;
  }

  public static Map<int, List<Monster>> GetZones() {
    return zonetoMonsterDict;
  }

  /// <summary>
  /// As the null checks in Initialize rely on, Get yields null for an absent key, so a monster with
  /// no zone returns null.
  /// </summary>
  public static List<int> GetMonsterZones(int monsterId) {
    return monsterToZoneDict.Get(monsterId);
  }

  public static Map<int, Monster> GetMonsters()
  {
    return monsterDict;
  }

  public static Map<int, Map<int, Monster>> GetMonsterGroups() {
    return monsterGroupDict;
  }
  
  public static Map<int, Monster> GetMonstersInGroup(int groupId) {
    return monsterGroupDict.Get(groupId);
  }

  public static Map<string, object> GetGameTuning() {
    return gameTuningDict;
  }

	public static Monster GetMonsterByGroupIdEvolutionForm(int groupId, int evolutionForm)
	{
    // An unknown group gives a null map, and the next line then throws.
    Map<int, Monster> monsterMap = monsterGroupDict.Get(groupId);
    Monster monster = monsterMap.Get(evolutionForm);
    return monster;
	}

  public static Achievement AchievementByGroupId(int groupId, int groupOrder) {

    // Linear scan over every achievement; returns the first match, or null when none matches.
    foreach (Achievement achievement in achievementDict.GetValues()) {
      if (achievement.groupId == groupId && achievement.groupOrder == groupOrder) {
        return achievement;
      }
    }

    return null;
  }

	public static IOrderedEnumerable<KeyValuePair<int, Monster>> GetMonstersByIdAsc()
	{
		return monsterDict.GetEnumerator().OrderBy(pair => pair.Value.id);
	}

	public static IOrderedEnumerable<KeyValuePair<int, Monster>> GetMonstersByIdDesc()
	{
		return monsterDict.GetEnumerator().OrderByDescending(pair => pair.Value.id);
	}

  public static Upgrade GetUpgrade(int groupId, int order)
  {
    // Orders are 1-based while the list is 0-based: order 3 reads index 2.
    return upgradeDict.Get(groupId)[order-1];
  }

  public static Upgrade GetUpgrade(string primaryKey) {
    string[] parts = primaryKey.Split('-');
    // Expects keys shaped "groupId-order": "4-2" reads group 4, index 1. A non-numeric part makes
    // int.Parse throw.
    return upgradeDict.Get(int.Parse(parts[0]))[int.Parse(parts[1])-1];
  }

  public static List<Upgrade> GetUpgrades(int groupId)
  {
    return upgradeDict.Get(groupId);
  }

  public static Map<int, List<Upgrade>> GetUpgrades()
  {
    return upgradeDict;
  }

  public static Map<string, Upgrade> GetUpgradesFlat() {
    // Builds a new map on every call, keyed by each upgrade's primaryKey.
    Map<string, Upgrade> flattened = new Map<string, Upgrade>();

    foreach (KeyValuePair<int, List<Upgrade>> monsterUpgradePair in GetUpgrades().GetEnumerator()) {
      foreach (Upgrade upgrade in monsterUpgradePair.Value) {
        flattened.Add(upgrade.primaryKey, upgrade);
      }
    }

    return flattened;
  }

  public static Map<int, Bonus> GetBonuses()
  {
    return bonusDict;
  }

  public static Map<string, DropTable> GetDropTables()
  {
    return dropTableDict;
  }

  public static Map<string, Ftue> GetFtue() {
    return ftueDict;
  }

  public static Map<int, Achievement> GetAchievements() {
    return achievementDict;
  }

  public static Map<int, MonsterDisplayData> MonsterDisplayData
  {
    get
    {
      return monsterDisplayDataDict;
    }
  }

  public static string FTUEkey(double accendCount, int level, int encounterNumber) {
    // Ascension count 2, level 5, encounter 3 gives the key "2-5-3".
    return accendCount + "-" + level + "-" + encounterNumber;
  }

  public static void Initialize() {
    Log.Info("Loading game data");
    // Resources.Load returns null when the asset is missing, and reading its text then throws.
    TextAsset dataFile = Resources.Load<TextAsset>("Data/data");
    gameData = JsonUtility.FromJson<GameDataModel>(dataFile.text);

    // Create monster maps
    monsterDict = new Map<int, Monster>();
    monsterGroupDict = new Map<int, Map<int, Monster>>();
    Map<string, Monster> monsterInteralNameDict = new Map<string, Monster>();
    for (int i = 0; i < gameData.monsters.Length; i++) {
      Monster monster = gameData.monsters[i];
      monsterDict.Add(monster.id, monster);
      monsterInteralNameDict.Add(monster.internalName, monster);
      // Tracks the maximum group id for GetNumMonsterGroups.
      if (monster.groupId > numMonsterGroups) {
        numMonsterGroups = monster.groupId;
      }
      // Creates a group's inner map the first time that group appears; evolution forms then key
      // the monsters within it.
      if (monsterGroupDict.Get(monster.groupId) == null) {
        monsterGroupDict.Add(monster.groupId, new Map<int, Monster>());
      }
      monsterGroupDict.Get(monster.groupId).Add(monster.evolutionForm, monster);
    }

    // Create zone maps
    zonetoMonsterDict = new Map<int, List<Monster>>();
    monsterToZoneDict = new Map<int, List<int>>();
    foreach (Zone zone in gameData.zones) {
      // Zones name monsters by id, so the monster pass above must already be complete.
      Monster monster = GetMonsters().Get(zone.monsterId);
      if (zonetoMonsterDict.Get(zone.zoneId) == null) {
        zonetoMonsterDict.Put(zone.zoneId, new List<Monster>());
      }
      zonetoMonsterDict.Get(zone.zoneId).Add(monster);
      if (monsterToZoneDict.Get(zone.monsterId) == null) {
        monsterToZoneDict.Put(zone.monsterId, new List<int>());
      }
      monsterToZoneDict.Get(zone.monsterId).Add(zone.zoneId);
    }

    // Create Upgrade map
    upgradeDict = new Map<int, List<Upgrade>>();
    foreach (Upgrade upgrade in gameData.upgrades) {
      if (upgradeDict.Get(upgrade.groupId) == null) {
        upgradeDict.Add(upgrade.groupId, new List<Upgrade>());
      }
      upgrade.type = upgrade.typeString.ToEnum<Upgrade.Type>();
      // Insert at order-1 needs each group's upgrades to start at order 1 with no gaps. Orders 1,
      // 2, 3 land at indexes 0, 1, 2. If order 3 arrives while the list holds one entry, Insert(2)
      // throws ArgumentOutOfRangeException, and entries that arrive out of order shift those
      // already placed.
      upgradeDict.Get(upgrade.groupId).Insert(upgrade.order-1, upgrade);
    }

    bonusDict = new Map<int, Bonus>();
    foreach (Bonus bonus in gameData.bonuses) {
      bonusDict.Add(bonus.id, bonus);
    }

    dropTableDict = new Map<string, DropTable>();
    foreach(DropTable dropTable in gameData.dropTables) {
      for (int i = 0; i < dropTable.drops.Length; i++) {
        // Replace kupimon name with id
        if (dropTable.drops[i].type == "Kupimon") {
          // Drops of this type name a monster by internal name; the numeric id is resolved from
          // the name map built in the monster pass.
          dropTable.drops[i].itemId = monsterInteralNameDict.Get(dropTable.drops[i].item).id;
        }
      }
      dropTableDict.Add(dropTable.internalName, dropTable);
    }

    iapProductDict = new Map<string, IAPProduct>();
    foreach(IAPProduct iapProduct in gameData.iapproducts) {
      iapProductDict.Add(iapProduct.id, iapProduct);
    }

    messageDict = new Map<string, Message>();
    foreach(Message message in gameData.messages) {
      messageDict.Add(generateMessageKey(message.type, message.id, message.key), message);
    }
    
    storeProductDict = new Map<string, StoreProduct>();
    foreach(StoreProduct storeProduct in gameData.storeproducts) {
      storeProduct.grantType = storeProduct.grantTypeString.ToEnum<StoreProduct.GrantTypes>();
      storeProductDict.Add(storeProduct.id, storeProduct);
    }

    // The unqualified name resolves because this class sits in the global namespace.
    Type gameDataManagerType = Type.GetType ("GameDataManager");
    gameTuningDict = new Map<string, object>();
    foreach(GameTuning tuning in gameData.gameTuning) {
      object value;

      switch (tuning.type) {
      case "int":
        value = int.Parse(tuning.value);
        break;
      case "float":
        // Invariant culture makes "1.5" parse the same whatever the device locale is.
        value = float.Parse(tuning.value, CultureInfo.InvariantCulture.NumberFormat);
        break;
      case "double":
        value = double.Parse(tuning.value, CultureInfo.InvariantCulture.NumberFormat);
        break;
      case "string":
        value = tuning.value;
        break;
      default:
        // One unrecognised type aborts the whole of Initialize.
        throw new Exception("Unknown data type: " + tuning.type);
      }

      if (tuning.function != null) {
        // GetMethod finds a public method by name, and Invoke with a null target calls it
        // statically. For example, function "TimeSpan" applied to the int 30 stores a 30-second
        // TimeSpan. The parsed value's type must match the method's parameter.
        MethodInfo method = gameDataManagerType.GetMethod (tuning.function);
        value = method.Invoke(null, new object[] {value});
      }

      gameTuningDict.Add(tuning.key, value);
    }

    // FTUES
    ftueDict = new Map<string, Ftue>();
    foreach(Ftue ftue in gameData.ftue) {
      // Case-insensitive, but an unknown name still makes Enum.Parse throw.
      ftue.encounterType = (encounterType)Enum.Parse(typeof(encounterType), ftue.encounterTypeString, ignoreCase: true);
      string ftueKey;
      // Boss entries are always keyed with encounter 1, whatever encounterNumber the data holds.
      if (ftue.encounterType == encounterType.Boss) {
        ftueKey = FTUEkey(ftue.ascensionCount, ftue.level, 1);
      } else {
        ftueKey = FTUEkey(ftue.ascensionCount, ftue.level, ftue.encounterNumber);
      }
      ftueDict.Add(ftueKey, ftue);
    }

    // Achievements
    achievementDict = new Map<int, Achievement>();
    foreach (Achievement achievement in gameData.achievements) {
      achievementDict.Add(achievement.id, achievement);
      // Like numMonsterGroups, this keeps the highest achievement group id rather than a count.
      if (achievement.groupId > numAchievementGroups) {
        numAchievementGroups = achievement.groupId;
      }
    }

    // MonsterDisplayData
    monsterDisplayDataDict = new Map<int, MonsterDisplayData>();
    // save off the first element as a default
    MonsterDisplayData defaultMonsterDisplayData = gameData.monsterDisplayData[0];

    // The first element, read above as the default, also takes part in this loop, and an empty
    // array throws before the loop starts.
    for (int i = 0; i < gameData.monsterDisplayData.Length; i++) {
      MonsterDisplayData monsterDisplayData = gameData.monsterDisplayData[i];
      int monsterId = monsterInteralNameDict.Get(monsterDisplayData.internalName).id;
      // A startingScale of 0 counts as unset, and the whole entry is swapped for the default. The
      // id is already taken from the original entry's name, so the default is stored under this
      // monster.
      if (monsterDisplayData.startingScale == 0) {
        monsterDisplayData = defaultMonsterDisplayData;
      }
      monsterDisplayDataDict.Add(monsterId, monsterDisplayData);
    }
  }

  // Create a TimeSpan object from a number of seconds
  public static TimeSpan TimeSpan(int seconds)
  {
    // A single int parameter lets a tuning entry of type "int" name this method as its function.
    return new System.TimeSpan(0, 0, seconds);
  }

  // Create a TimeSpan object from a number of miliseconds
  public static TimeSpan TimeSpanMili(int milliseconds)
  {
    // Works like TimeSpan above, but counts milliseconds.
    return new System.TimeSpan(0, 0, 0, 0, milliseconds);
  }
}
