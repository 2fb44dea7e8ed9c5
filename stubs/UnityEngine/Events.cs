// Stands in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent); a listener's exception is logged and the rest go on.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			if (call != null)
				listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			listeners.RemoveAll(l => l == call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				try
				{
					call();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
