/*
 * Serializable tuning entry with a key, its value as text, a type and a function.
 */
using System;

[Serializable]
public class GameTuning {
	public string key;
	public string value;
	public string type;
	public string function;
}
