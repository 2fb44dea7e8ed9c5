// Part of the service stand-ins: the services answer on the next frame, as the real ones answer later.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
	static List<Action> pending = new List<Action>();

	public static void Run(Action answer)
	{
		GameObject.Find("Services").GetComponent<NextFrame>();
		pending.Add(answer);
	}

	void Update()
	{
		var answers = pending.ToArray();
		pending.Clear();
		foreach (var answer in answers)
		{
			answer();
		}
	}
}
