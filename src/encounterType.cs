/// <summary>
/// Two kinds of encounter, Monster (value 0) and Boss (value 1).
/// </summary>
public enum encounterType { Monster, Boss }
