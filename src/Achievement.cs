/*
 * Serializable achievement data row with group, order, category, description, amount and reward.
 */
using System;

[Serializable]
public class Achievement{
	public int id; 
	public int groupId;
	public int groupOrder;
	public string category;
	public string description;
	public double amount;
	public int reward;
}
