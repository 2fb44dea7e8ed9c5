/// <summary>
/// Combines hero multipliers with bonus percentages into the factors that scale click damage, dps
/// and monster exp. Each factor is a product, so the bonuses compound: a 2x hero multiplier with
/// +50% click and +20% all damage gives 2 x 1.5 x 1.2 = 3.6.
/// </summary>
public class BuffManager {
    public static double GetGlobalClickBuffMultiplier() {
        return HeroesManager.globalDpsMultiplier *
               (1 + BonusManager.GetClickDamageIncreaseBonus()) *
               (1 + BonusManager.GetDamageIncreaseBonus());
    }

    public static double GetMonsterDPSBuffMultiplier() {
        return HeroesManager.globalDpsMultiplier *
               (1 + BonusManager.GetDpsIncreaseBonus()) *
               (1 + BonusManager.GetDamageIncreaseBonus());
    }

    public static double GetMonsterXPBuffMultiplier() {
        return HeroesManager.globalMonsterXPMultiplier *
               (1 + BonusManager.GetMonsterExpIncreaseBonus()) *
               (1 + BonusManager.GetExpIncreaseBonus());
    }
}
