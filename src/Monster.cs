/*
 * Serializable monster definition per group and evolution form; name is looked up from kupimon
 * messages by internalName, and MonsterDisplayData gives each monster's starting and maximum
 * scale.
 */
using System;

[Serializable]
public class Monster
{
	public int id;
	public int groupId;
	public int evolutionForm;
	public string internalName;
	public string name
	{
		get
		{
			return GameDataManager.getMessage("kupimon", "name", internalName);
		}
	}
	public double baseDamage;
	public double baseCost;
	public int evolutionTokenCost;

	public int getEvolutionLevel()
	{
		if (evolutionForm == 1) { return 4500; }
		if (evolutionForm == 2) { return 8000; }
		return 0;
	}
}

[Serializable]
public class MonsterDisplayData{
	public int monsterId;
	public string internalName;
	public float startingScale;
	public float maxScale;
}
