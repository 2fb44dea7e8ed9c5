/// <summary>
/// Builds the messages the player sees: ascension, rewards of exp, Mystic Dust, coins and candy,
/// catches, and confirmation of coin purchases. Exp and dust amounts go through
/// Formulas.FormatValue, so large values get suffixes or e notation, while coin counts, candy
/// counts and store costs are printed as plain numbers.
/// </summary>
public class Strings
{
	public static string GetAscensionText(double dust)
	{
		return "You will go back to level 1 and keep your Mystic Dust, gaining " + Formulas.FormatValue(dust) + " Mystic Dust from this ascension.";
	}

	public static string GetReceivedExpText(double exp)
	{
		return "You received " + Formulas.FormatValue(exp) + " XP!";
	}

	public static string GetReceivedDustText(double dust)
	{
		return "You received " + Formulas.FormatValue(dust) + " Mystic Dust!";
	}

	public static string GetReceivedHardCurrencyText(int hardCurrency)
	{
		return "You received " + hardCurrency + " Coins!";
	}

	public static string GetReceivedEvoCurrencyText(int candy, Monster monster)
	{
		return "You received " + candy + " " + monster.name + " Candy!";
	}

	public static string GetCatchText(string monsterName)
	{
		return "You caught " + monsterName + "!";
	}

	public static string GetHardCurrencySpendConfirmationText(StoreProduct storeProduct)
	{
		return "Buy " + storeProduct.name + " for " + storeProduct.cost + " Coins?";
	}
}
