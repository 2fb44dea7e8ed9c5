/*
 * Small extension helpers: case-insensitive enum parsing, counting a transform's active children,
 * and a timed move of a RectTransform run as a coroutine on the Game instance.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Extensions
{
	public static class StringExtensions
	{
		public static T ToEnum<T>(this string value)
		{
			// Case is ignored; a name that is not a member of T makes Enum.Parse throw.
			return (T)Enum.Parse(typeof(T), value, true);
		}
	}

	public static class TransformExtensions
	{
		public static int GetActiveChildCount(this Transform transform)
		{
			int count = 0;
			foreach (Transform child in transform)
			{
				// activeSelf reads the child's own flag, so a child still counts even if its
				// parent is inactive.
				if (child.gameObject.activeSelf)
				{
					count++;
				}
			}
			return count;
		}

		// Moves the transform to a local position over the given seconds
		public static void localPositionTo(this RectTransform transform, float duration, Vector3 position, bool isRelative)
		{
			// A relative target is computed once, from the position at the moment of the call.
			Game.StartChildCoroutine(MoveTo(transform, duration, isRelative ? transform.localPosition + position : position));
		}

		private static IEnumerator MoveTo(Transform transform, float duration, Vector3 position)
		{
			Vector3 start = transform.localPosition;
			for (float t = 0; t < duration; t += Time.deltaTime)
			{
				transform.localPosition = Vector3.Lerp(start, position, t / duration);
				yield return null;
			}
			// The loop ends before t reaches duration, so this snaps to the exact target; a zero
			// duration jumps there at once.
			transform.localPosition = position;
		}
	}
}
