// Stands in for the Unity engine: UnityEngine.Object (Instantiate, Destroy, the engine's "destroyed equals null").
namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		internal bool destroyed;

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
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

		// A deep copy (children and components) named "X(Clone)"; it joins the scene when parented under a scene object.
		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
				return Engine.AwakeTree(go.Clone(go.name + "(Clone)"));
			Object o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return o;
		}

		// Destroyed at the end of the frame, as the engine does it.
		public static void Destroy(Object obj)
		{
			if ((object)obj != null)
				Engine.pendingDestroys.Add(obj);
		}
	}
}
