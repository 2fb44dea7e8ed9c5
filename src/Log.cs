/*
 * Thin wrappers over Unity's Debug.Log and Debug.LogError.
 */
using UnityEngine;

public class Log
{
	public static void Info(object message)
	{
		Debug.Log(message);
	}

	public static void Error(string message)
	{
		Debug.LogError(message);
	}
}
