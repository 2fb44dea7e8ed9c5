/*
 * Serializable Ftue row with ascension count, level, encounter number, encounter type and monster
 * id.
 */
using System;

[Serializable]
public class Ftue{
	public int ascensionCount;
	public int level;
	public int encounterNumber;
	public string encounterTypeString;
	public encounterType encounterType;
	public string makkaName;
	public int monsterId;
}
