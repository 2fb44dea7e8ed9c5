using System;

[Serializable]
public class IAPProduct {
	/// <summary>
	/// Buys look products up by id; title and price come from platform metadata.
	/// </summary>
	public string id;
	public string icon;
	public string name;
	public float cost; //not used
	public int amount; //not used
}
