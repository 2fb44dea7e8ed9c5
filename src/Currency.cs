/// <summary>
/// Enum names double as store grantKey strings through ToString and ToEnum.
/// </summary>
public class Currency {
	// AWARNING: 	Do not modifying the order of these enums or rename them as they
	//				are part of the data inside Currencies.prefs.
	public enum Currencies { exp, dust, dustThisAscension, hardCurrency };
	public double exp;
	public double dust;
	public double dustThisAscension;
	public int hardCurrency;
}
