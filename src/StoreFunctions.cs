/*
 * Computes what a store product grants, parsing its p1 and p2 parameters as integers and combining
 * them with the player's progress and bonuses.
 */
using System;
using System.Linq;

public class StoreFunctions : Manager
{
		public static double GetExpGrantAmount(StoreProduct storeProduct)
		{

			// The result is the larger of the p1 minimum and the gain for p2; int.Parse throws on
			// non-numeric parameters.
			var expMinimum = int.Parse(storeProduct.p1);
			var minutesToGive = int.Parse(storeProduct.p2);
	
			return Math.Max(expMinimum, Formulas.GetExpGain(minutesToGive));
		}

		public static double GetDustGrantAmount(StoreProduct storeProduct)
		{
			var dustMinimum = int.Parse(storeProduct.p1);
			var minutesToGive = int.Parse(storeProduct.p2);

			var potentialDustGain = 0d;
			// Sums boss dust rewards for levels 100, 105, 110 and so on up to
			// highestLevelDefeated; below 100 the sum stays 0, so the minimum wins.
			for (var i = 100; i <= player.highestLevelDefeated; i += 5)
				potentialDustGain += Formulas.GetBossDustReward(i);

			// Scales by 25 percent plus the bonus, so a bonus of 5 gives 0.30.
			var dustMultiplier = (25d + BonusManager.GetDustChanceIncreaseBonus()) / 100d;
			potentialDustGain *= dustMultiplier;
			
			potentialDustGain = Math.Max(dustMinimum, Math.Floor(minutesToGive * (potentialDustGain)));

			return potentialDustGain;
	}

		public static float GetSpeedGrantAmount(StoreProduct storeProduct)
		{
				var durationHours = int.Parse(storeProduct.p1);
				// Converts hours to minutes, so 3 becomes 180.
				return durationHours * 60;
		}
}
