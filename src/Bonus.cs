/*
 * Serializable bonus row holding name, stat, description, amount, cost type and maximum level.
 */
using System;

[Serializable]
public class Bonus{
	public int id;
	public string name;
	public string stat;
	public string description;
	public double amount;
	public string costType;
	public int maxLevel;
}
