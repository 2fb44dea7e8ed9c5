/*
 * Holds the saved state of one player: progress, ad and ascension timestamps, owned monsters,
 * bonuses and achievements, and lifetime statistics, together with the serializable store, upgrade
 * and record types that data refers to. SetupNewPlayer fills a fresh player, asking a remote
 * engagement service for a starting level, and fixup restores the DateTime fields after loading
 * from their string copies. Monsters are kept in a list whose index is their group id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Player : Currency
{

    public string id;

    public int level;
    public int monsterNum;
    public bool hasPermanentBonus;
    public double numTimesAscended;
    public int bossId;
    public bool dropsDust;
    public int noDustStreakCount;
    public double totalExpGainedThisAscension;

    public int[] watchAdUnixTimes = new int[25];

    /// <summary>
    /// DateTimes are not serialized; each stamp travels in its string twin, which PlayerModel fills
    /// before saving and fixup parses after loading.
    /// </summary>
    public string _lastAdWatchTime;

    [NonSerialized]
    public DateTime lastAdWatchTime;

    public string _lastSuperAdWatchTime;

    [NonSerialized]
    public DateTime lastSuperAdWatchTime;

    public int lastRandomSpawnGoldTime;
    public int lastAscensionTime;
    public float superFastTimer;
    public float ultraFastTimer;

    public List<PlayerMonster> monstersList = new List<PlayerMonster>();
    public List<PlayerBonus> bonusList = new List<PlayerBonus>();
    public List<PlayerAchievement> achievementsList = new List<PlayerAchievement>();

    public int saveTime;
    public int apiVersion;
    public int timeCreated;
    public int migrationVersion;
    public int startedAtLevel;

    //Statistics
    public bool hasUnlockedPermUgrades;
    public double numMonstersDefeated;
    public double numBossesDefeated;
    public double numMonstersCaught;
    public double numMonstersEvolved;
    public double numTimesTapped;
    public double totalTapDamage;
    public double totalExpGained;
    public double numMonstersLeveledUp;
    public double numUpgradesPurchased;
    public double maxLevelHero;
    public int numAdsWatched;
    public double totalDustGained;
    public double numTreasuresFound;
    public int highestLevelDefeated;

    public Player()
    {

    }

    public void SetupNewPlayer()
    {
        id = SystemInfo.deviceUniqueIdentifier;
        level = 0;

        //Update level if tuning data has new start level
        DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.RequestEngagement(new DeltaDNA.Engagement("Start of Game"), (response) =>
        {
            // The callback may arrive after SetupNewPlayer returns; when the response carries
            // startAtLevel it then overwrites both level and startedAtLevel.
            if (response?.ContainsKey("parameters") == true)
            {
                

                Dictionary<string, object> parameters = (Dictionary<string, object>)response["parameters"];
                if (parameters.ContainsKey("startAtLevel"))
                {
                    level = System.Convert.ToInt32(parameters["startAtLevel"]);
                    startedAtLevel = level;

                }

            }
        });
        // Records the level as it stands now, 0 unless the callback has already run.
        startedAtLevel = level;

        monsterNum = 1;
        saveTime = Formulas.GetTime();
        apiVersion = GameConstants.API_VERSION;

        // Backdates the stamp by the reward interval minus the new-player interval: with 4 h and 1
        // h it is set 3 h ago, so a full reward interval since the stamp has passed after 1 h.
        lastSuperAdWatchTime = System.DateTime.Now.Subtract((TimeSpan)GameDataManager.GetGameTuning().Get("ad_boost_reward_interval") - (TimeSpan)GameDataManager.GetGameTuning().Get("ad_boost_new_player_interval"));

        int time = Formulas.GetTime();
        lastAscensionTime = time;
        timeCreated = time;
        dropsDust = false;
        noDustStreakCount = 0;
        superFastTimer = 0;
        ultraFastTimer = 0;
    }

    /// <summary>
    /// A string that cannot be parsed throws; the exception is swallowed, so a failure on the first
    /// field also leaves the second unconverted.
    /// </summary>
    public void fixup()
    {
        try
        {

            lastAdWatchTime = System.Convert.ToDateTime(_lastAdWatchTime);
            lastSuperAdWatchTime = System.Convert.ToDateTime(_lastSuperAdWatchTime);
        } catch (System.Exception e)
        {

        }
    }

    public PlayerMonster GetPlayerMonsterByGroupId(int groupId)
    {
        // The list index is the group id; an id outside the list throws.
        return monstersList[groupId];
    }

    public PlayerMonster GetPlayerMonsterByGroupIdOrDefault(int groupId)
    {
        // Returns null instead when the id is outside the list.
        return monstersList.ElementAtOrDefault(groupId);
    }

    public void AddPlayerMonster(PlayerMonster playerMonster)
    {
        // A slot counts as taken only if it exists and is non-null; ids past the end pass this
        // check.
        if (monstersList.ElementAtOrDefault(playerMonster.groupId) != null)
        {
            Log.Error("Cannot add PlayerMonster, groupID: " + playerMonster.groupId + " already exists.");
            return;
        }

        // Insert shifts later entries up, so index and group id stay equal only when monsters are
        // added in group order; an id beyond Count throws.
        monstersList.Insert(playerMonster.groupId, playerMonster);
    }
    public void AddPlayerBonus(int bonusId, int level = 0)
    {
        // Nothing checks for an existing entry with the same id, so repeated calls add duplicate
        // entries.
        var item = new PlayerBonus();
        item.bonusId = bonusId;
        item.level = level;
        bonusList.Add(item);
    }

}

[Serializable]
public class StoreProduct
{
    public enum GrantTypes
    {
        DropTable,
        FunctionCurrencyGrant,
        DpsBonus,
        SuperFastAd,
        SuperFastIap,
        UltraFastIap
    }
    public string id, icon; //id is the full id
    public int cost;
    public string grantTypeString;
    public GrantTypes grantType;
    public string grantKey;
    public string function;
    public string p1, p2;

    public string name
    {
        get
        {
            return GameDataManager.getMessage("store", id, "name");
        }
    }
    public string description
    {
        get
        {
            Map<string, string> replaceMap = new Map<string, string>();

            if (grantType == GrantTypes.FunctionCurrencyGrant)
            {
                double amount = 0;
                // The method is looked up by name on StoreFunctions and invoked as a static method
                // receiving this product; its result must box a double.
                MethodInfo mi = typeof(StoreFunctions).GetMethod(function);

                try
                {
                    // Any failure, including a missing method or a non-double result, is logged
                    // and its message becomes the description text.
                    amount = (double)mi.Invoke(null, new object[] { this });
                } catch (Exception e) {
                    Log.Error(e.Message);
                    return e.Message;
                }

                replaceMap.Add("$X", Formulas.FormatValue(amount));
            }

            return GameDataManager.getMessage("store", id, "description", replaceMap);

        }
    }

}

[Serializable]
public class Upgrade
{
    public enum Type
    {
        click_dps,
        self_dps,
        global_dps,
        monster_xp,
        tap_crit_chance,
        tap_crit_dmg,
        tap_dmg_dps,
        None
    }


    public int groupId;
    public int order;
    public int monsterLevel;

    public string typeString;
    public Type type;

    public double costMultiplier;
    public double percent;

    public string primaryKey
    {
        get
        {
            // Group 3, order 2 gives "3-2", the key for the upgrade's name message.
            return groupId + "-" + order;
        }
    }

    public string abilityName
    {
        get
        {
            return GameDataManager.getMessage("upgrade", "name", primaryKey);
        }
    }

    public string description
    {
        get
        {
            Map<string, string> replaceMap = new Map<string, string>();
            // The percent is inserted as plain ToString text, without FormatValue.
            replaceMap.Add("$percent", this.percent.ToString());
            return GameDataManager.getMessage("upgrade", "description", typeString, replaceMap);
        }
    }
}



[Serializable]
public class PlayerAchievement
{
    public int achievementId;
    public bool isCompleted;
    public bool isCollected;
}
[Serializable]
public class PlayerBonus
{
    public int bonusId;
    public int level;
}

[Serializable]
public class PlayerMonster
{
    public int groupId;
    public int level;
    public int evolutionTokens;
    public int evolutionForm;
    public bool visibleInHeroList;
    public bool caught;
    public List<string> upgrades = new List<string>();

    public PlayerMonster(int gId)
    {
        this.groupId = gId;
        // The starting level comes from tuning; a new monster begins uncaught at form 1 with no
        // tokens but already visible.
        this.level = (int)GameDataManager.GetGameTuning().Get("catch_monster_starter_level");
        this.evolutionTokens = 0;
        this.evolutionForm = 1;
        this.visibleInHeroList = true;
        this.caught = false;
    }

    public void MarkCaught()
    {
        caught = true;
        visibleInHeroList = true;
    }

    public void MarkVisible()
    {
        visibleInHeroList = true;
    }

    public Monster GetMonster()
    {
        return GameDataManager.GetMonsterByGroupIdEvolutionForm(this.groupId, this.evolutionForm);
    }
}

[Serializable]
public class Zone
{
    public int id;
    public int zoneId;
    public int monsterId;
}
