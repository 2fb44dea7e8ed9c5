// Stands in for the Unity engine: Transform and RectTransform (the hierarchy; no world-space maths beyond offsets).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		internal Transform()
		{
		}

		internal List<Transform> Children { get { return children; } }

		public Transform parent
		{
			get { return parentTransform; }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.parentTransform != null)
					t = t.parentTransform;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// Enumerates the children as they are now, so a loop may destroy or add them.
		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		/// <summary>
		/// worldPositionStays is ignored here; Unity, given true, changes localPosition and
		/// localScale so the object keeps its world placement.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			bool wasInScene = InScene;
			if ((object)parentTransform != null)
				parentTransform.children.Remove(this);
			else
				Engine.roots.Remove(gameObject);
			parentTransform = p;
			if ((object)p != null)
				p.children.Add(this);
			else if (wasInScene)
				Engine.roots.Add(gameObject);
		}

		internal bool InScene
		{
			get { return Engine.roots.Contains(root.gameObject); }
		}

		internal void Detach()
		{
			if ((object)parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = null;
			Engine.roots.Remove(gameObject);
		}

		// Gives the child at this path ("A/B"), making blank children where there are none.
		public Transform Find(string n)
		{
			// Unity's Find returns null when a child is missing, so a lookup here never gives null
			// where Unity would.
			Transform t = this;
			foreach (string segment in n.Split('/'))
			{
				if (segment.Length == 0)
					continue;
				GameObject found = Engine.FindNamed(t, segment);
				if ((object)found == null)
				{
					found = new GameObject(Engine.SegmentName(segment), false);
					found.transform.SetParent(t, false);
				}
				t = found.transform;
			}
			return t;
		}

		public void SetAsFirstSibling()
		{
			if ((object)parentTransform == null)
				return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(0, this);
		}

		internal virtual void CopyTo(Transform other)
		{
			other.localPosition = localPosition;
			other.localScale = localScale;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		public Rect rect
		{
			// Only the height is filled, from sizeDelta.y; Unity's rect also has a width and a
			// position.
			get { return new Rect { height = sizeDelta.y }; }
		}

		internal override void CopyTo(Transform other)
		{
			base.CopyTo(other);
			RectTransform r = (RectTransform)other;
			r.anchorMin = anchorMin;
			r.anchorMax = anchorMax;
			r.sizeDelta = sizeDelta;
		}
	}
}
