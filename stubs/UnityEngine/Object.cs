// Stands in for the Unity engine: UnityEngine.Object (Instantiate, Destroy, the engine's "destroyed equals null").
namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		internal bool destroyed;

		public int GetInstanceID()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		// A deep copy (children and components) named "X(Clone)"; it joins the scene when parented under a scene object.
		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
				return Engine.AwakeTree(go.Clone(go.name + "(Clone)"));
			if (original is Component c)
			{
				GameObject copy = Engine.AwakeTree(c.gameObject.Clone(c.gameObject.name + "(Clone)"));
				return copy.ComponentAt(c.gameObject.IndexOf(c));
			}
			Object o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return o;
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Instantiate(original, parent, false);
		}

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			Object o = Instantiate(original);
			GameObject go = o is Component c ? c.gameObject : o as GameObject;
			if ((object)go != null)
				go.transform.SetParent(parent, worldPositionStays);
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent, false);
		}

		// Destroyed at the end of the frame, as the engine does it.
		public static void Destroy(Object obj)
		{
			if ((object)obj != null)
				Engine.pendingDestroys.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}
	}
}
