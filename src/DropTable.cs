/*
 * Serializable drop table with name, type, roll count and nested Drop entries, each with an item
 * and an integer chance.
 */
using System;

[Serializable]
public class DropTable{
	public string internalName;
	public string type;
	public int rollCount;
	public Drop[] drops;
	
	[Serializable]
	public class Drop{
		public string type;
		public string item;
		public int itemId;
		public int chance;
	}
}
