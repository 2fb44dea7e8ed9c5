using System;
using System.Globalization;

// The game's numbers: costs, damage, health, rewards and how values are shown
public class Formulas
{
	private static readonly string[] SUFFIXES = { "", "K", "M", "B", "T" };

	// Full value up to a million, then millions/billions/trillions, then e notation
	public static string FormatValue(double value)
	{
		return Format(value, 1e6, "#,0.#", "0.###");
	}

	// Short value for small HUD fields: thousands get a suffix too
	public static string FormatValueShort(double value)
	{
		return Format(value, 1e3, "0", "0.#");
	}

	private static string Format(double value, double shortenFrom, string fullFormat, string shortFormat)
	{
		if (Math.Abs(value) < shortenFrom)
		{
			return value.ToString(fullFormat, CultureInfo.InvariantCulture);
		}

		int thousands = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
		if (SettingsManager.isForceENotationEnabled || thousands >= SUFFIXES.Length)
		{
			return value.ToString("0.###e+0", CultureInfo.InvariantCulture);
		}

		return (value / Math.Pow(1000, thousands)).ToString(shortFormat, CultureInfo.InvariantCulture) + SUFFIXES[thousands];
	}

	// Unix time in seconds
	public static int GetTime()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	// Exp to raise a hero by the given number of levels
	public static double GetCost(PlayerMonster playerMonster, Monster monster, int levels)
	{
		double growth = Tuning("hero_cost_growth");
		double cost = monster.baseCost * Math.Pow(growth, playerMonster.level) * (Math.Pow(growth, levels) - 1) / (growth - 1);
		return Math.Ceiling(cost * (1 - BonusManager.GetHeroExpCostReductionBonus()));
	}

	// Mystic Dust to raise a bonus by the given number of levels
	public static double GetCost(PlayerBonus playerBonus, Bonus bonus, int levels)
	{
		double cost;
		if (bonus.costType == "exponential")
		{
			cost = Math.Pow(2, playerBonus.level) * (Math.Pow(2, levels) - 1);
		}
		else
		{
			cost = (double)levels * playerBonus.level + (double)levels * (levels + 1) / 2;
		}
		return Math.Ceiling(cost * (1 - BonusManager.GetBonusCostReductionBonus()));
	}

	public static double GetDps(Player player, PlayerMonster playerMonster)
	{
		return GetDps(player, playerMonster, playerMonster.GetMonster());
	}

	// A hero's damage: level, its own abilities and candy (+20% each); heroes other than the tapper
	// also get the dps buffs and the store's permanent 2x
	public static double GetDps(Player player, PlayerMonster playerMonster, Monster monster)
	{
		double dps = monster.baseDamage * playerMonster.level;

		foreach (string primaryKey in playerMonster.upgrades)
		{
			Upgrade upgrade = GameDataManager.GetUpgrade(primaryKey);
			if (upgrade.type == Upgrade.Type.self_dps || upgrade.type == Upgrade.Type.click_dps)
			{
				dps *= GetMultiplierFromPercentage(upgrade.percent);
			}
		}

		dps *= 1 + 0.2 * Math.Max(0, playerMonster.evolutionTokens);

		if (playerMonster.groupId == 0)
		{
			return dps;
		}

		dps *= BuffManager.GetMonsterDPSBuffMultiplier();
		if (player.hasPermanentBonus)
		{
			dps *= 2;
		}
		return dps;
	}

	public static double GetMultiplierFromPercentage(double percent)
	{
		return 1 + percent / 100;
	}

	// Every 5th level is a boss, and so is the tutorial level 0
	public static bool IsBossLevel(int level)
	{
		return level % 5 == 0;
	}

	public static int GetMonstersPerLevel()
	{
		return Math.Max(1, (int)GameDataManager.GetGameTuning().Get("monsters_per_level") - (int)BonusManager.GetMonstersPerLevelReduction());
	}

	public static double GetMonsterHealth(int level)
	{
		double health = Tuning("monster_health_base") * Math.Pow(Tuning("monster_health_growth"), level - 1);
		if (IsBossLevel(level))
		{
			health *= Tuning("boss_health_multiplier");
		}
		return Math.Ceiling(health);
	}

	// Exp for beating a monster of the level; a bonus gives a chance of double exp
	public static double GetMonsterExp(int level)
	{
		double exp = GetBaseMonsterExp(level);
		if (UnityEngine.Random.value < BonusManager.GetExpCriticalChanceIncreaseBonus())
		{
			exp *= 2;
		}
		return exp;
	}

	private static double GetBaseMonsterExp(int level)
	{
		double exp = Tuning("monster_exp_base") * Math.Pow(Tuning("monster_exp_growth"), level - 1) * BuffManager.GetMonsterXPBuffMultiplier();
		if (IsBossLevel(level))
		{
			exp *= Tuning("boss_exp_multiplier");
		}
		return Math.Ceiling(exp);
	}

	// Exp of the given number of kills at the player's level
	public static double GetExpGainPerKill(double kills)
	{
		return Math.Ceiling(kills * GetBaseMonsterExp(PlayerModel.player.level));
	}

	// Exp the current dps earns in the given seconds
	public static double GetExpGain(double seconds)
	{
		return GetExpGainPerKill(seconds * Game.GetDps() / GetMonsterHealth(PlayerModel.player.level));
	}

	public static double GetBossDustReward(int level)
	{
		double dust = Tuning("boss_dust_base") * Math.Pow(Tuning("boss_dust_growth"), (level - 100) / 5);
		return Math.Ceiling(dust * (1 + BonusManager.GetBossDustIncreaseBonus()));
	}

	// Zones follow each other every 10 levels and start over after the last
	public static int GetZone(int level)
	{
		return Math.Max(0, level - 1) / 10 % GameDataManager.GetZones().Size() + 1;
	}

	// From level 100 a boss drops dust (25 + bonus)% of the time
	public static bool RollDropsDust(Player player)
	{
		return player.level >= 100 && UnityEngine.Random.Range(0f, 100f) < 25 + BonusManager.GetDustChanceIncreaseBonus();
	}

	private static double Tuning(string key)
	{
		return Convert.ToDouble(GameDataManager.GetGameTuning().Get(key));
	}
}
