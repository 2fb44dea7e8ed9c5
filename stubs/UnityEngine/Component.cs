// Stands in for the Unity engine: Component, Behaviour and MonoBehaviour (lifecycle run by Engine, coroutines).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		private GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public override string name { get { return owner.name; } set { owner.name = value; } }

		public Transform transform { get { return owner.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		// The copy Instantiate makes: same settings, no runtime listeners.
		internal virtual Component Copy()
		{
			Component c = (Component)MemberwiseClone();
			c.destroyed = false;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled
		{
			get { return enabled && !destroyed && gameObject.activeInHierarchy; }
		}
	}

	// Awake, Start, FixedUpdate, Update, LateUpdate, OnApplicationPause, OnApplicationQuit and OnDestroy
	// are found by reflection and called by Engine, as the engine does it.
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutine(routine);
		}

		internal override Component Copy()
		{
			MonoBehaviour b = (MonoBehaviour)base.Copy();
			b.started = false;
			return b;
		}
	}

	public class YieldInstruction
	{
	}

	// A running coroutine; yield it to wait until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waitFor;
		internal int resumeFrame;
		internal double resumeTime;
	}

	// Waits in game time.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
