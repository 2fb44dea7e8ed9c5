// Stands in for the Unity engine: its player loop, as a host API (frames, keys, clicks, typing, the screen as text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static double now;
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Set by Application.Quit(); the host then ends.
		public static bool HasQuit { get; internal set; }

		// One frame: Start for new behaviours, FixedUpdate, Update, coroutines, LateUpdate, then the Destroys of the frame.
		public static void Frame(float dt)
		{
			Time.deltaTime = dt;
			now += dt;
			Time.frameCount++;
			Input.down = Input.pressed;
			Input.pressed = new HashSet<KeyCode>();

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine)
						b.StartCoroutine(routine);
				}
			}
			ToStarted("FixedUpdate");
			ToStarted("Update");
			StepCoroutines();
			ToStarted("LateUpdate");
			DestroyPending();
			Input.down.Clear();
		}

		// Frames of 0.1 s (the last one shorter) until the time has passed or the game has quit.
		public static void Run(float seconds)
		{
			double remaining = seconds;
			while (remaining > 1e-6 && !HasQuit)
			{
				float dt = (float)Math.Min(0.1, remaining);
				Frame(dt);
				remaining -= dt;
			}
		}

		// The key is down during the next frame only.
		public static void PressKey(KeyCode key)
		{
			Input.pressed.Add(key);
		}

		// Clicks the button at a path that Screen() prints. Gives null, or what went wrong.
		public static string Click(string path)
		{
			string error = Reach(path, "button", out Button button);
			if (error != null)
				return error;
			button.onClick.Invoke();
			DestroyPending();
			return null;
		}

		// Types text into the input field at a path. Gives null, or what went wrong.
		public static string Type(string path, string text)
		{
			string error = Reach(path, "input field", out InputField field);
			if (error != null)
				return error;
			field.text = text;
			return null;
		}

		// The shown, enabled and interactable control at a path, or what keeps a user from it.
		private static string Reach<T>(string path, string kind, out T control) where T : Selectable
		{
			GameObject go = FindPath(path);
			control = (object)go == null ? null : go.FindComponent(typeof(T)) as T;
			if ((object)go == null)
				return "no object at " + path;
			for (Transform t = go.transform; (object)t != null; t = t.parent)
				if (Hidden(t))
					return path + " is not shown";
			if ((object)control == null || !control.enabled)
				return "no " + kind + " at " + path;
			if (!control.interactable)
				return path + " is not interactable";
			return null;
		}

		// Resolves a path as Screen() prints it ("Name[i]" is the i-th of same-named siblings, "Name" the first); null if absent.
		public static GameObject FindPath(string path)
		{
			string[] parts = path.Trim().TrimStart('/').Split('/');
			GameObject go = FindNamed(null, parts[0]);
			for (int i = 1; i < parts.Length && (object)go != null; i++)
				go = FindNamed(go.transform, parts[i]);
			return go;
		}

		// Every shown object, depth first, one line per Text, Button, InputField, Image with a sprite, and playing AudioSource.
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			Write(roots, "", sb);
			return sb.ToString();
		}

		private static void Write(List<GameObject> objects, string prefix, StringBuilder sb)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (Hidden(go.transform))
					continue;
				string path = prefix + Label(objects, go);
				foreach (Component c in go.Components)
				{
					if (c is Behaviour b && !b.enabled)
						continue;
					if (c is Text text && !string.IsNullOrEmpty(text.text))
						sb.Append(path).Append(": ").Append(OneLine(text.text)).Append('\n');
					else if (c is Button button)
						sb.Append(path).Append(button.interactable ? " [button]" : " [button, disabled]").Append('\n');
					else if (c is InputField field)
						sb.Append(path).Append(" [input]: ").Append(OneLine(field.text)).Append('\n');
					else if (c is Image image && image.sprite != null)
						sb.Append(path).Append(" [image: ").Append(image.sprite.name).Append("]\n");
					else if (c is AudioSource audio && audio.isPlaying)
						sb.Append(path).Append(" [audio: ").Append(audio.clip.name).Append("]\n");
				}
				Write(go.transform.Children.ConvertAll(t => t.gameObject), path + "/", sb);
			}
		}

		private static string OneLine(string s)
		{
			return s.Replace("\r", "").Replace("\n", "\\n");
		}

		private static string Label(List<GameObject> siblings, GameObject go)
		{
			int count = 0, index = 0;
			foreach (GameObject s in siblings)
			{
				if (s.name != go.name)
					continue;
				if (ReferenceEquals(s, go))
					index = count;
				count++;
			}
			return count > 1 ? go.name + "[" + index + "]" : go.name;
		}

		// Inactive or scaled to nothing: neither it nor its children are seen.
		private static bool Hidden(Transform t)
		{
			return !t.gameObject.activeSelf || t.localScale.x == 0f || t.localScale.y == 0f;
		}

		// The object a path segment names among siblings (roots when parent is null).
		internal static GameObject FindNamed(Transform parent, string segment)
		{
			string name = SegmentName(segment);
			int index = name.Length == segment.Length ? 0 : int.Parse(segment.Substring(name.Length + 1, segment.Length - name.Length - 2));
			int count = (object)parent == null ? roots.Count : parent.Children.Count;
			for (int i = 0; i < count; i++)
			{
				GameObject go = (object)parent == null ? roots[i] : parent.Children[i].gameObject;
				if (go.name == name && index-- == 0)
					return go;
			}
			return null;
		}

		// "Name[2]" -> "Name"
		internal static string SegmentName(string segment)
		{
			int open = segment.LastIndexOf('[');
			if (open > 0 && segment.EndsWith("]") && int.TryParse(segment.Substring(open + 1, segment.Length - open - 2), out int _))
				return segment.Substring(0, open);
			return segment;
		}

		// ---- behaviours ----

		internal static void Awake(MonoBehaviour b)
		{
			Call(b, "Awake");
		}

		internal static GameObject AwakeTree(GameObject go)
		{
			foreach (Component c in go.Components.ToArray())
				if (c is MonoBehaviour b)
					Awake(b);
			foreach (Transform child in go.transform.Children.ToArray())
				AwakeTree(child.gameObject);
			return go;
		}

		internal static void SendToBehaviours(string method, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.isActiveAndEnabled)
					Call(b, method, args);
		}

		private static void ToStarted(string method)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled)
					Call(b, method);
		}

		// Calls the behaviour's own method of that name (any access), if it has one; an exception is logged and the game goes on.
		private static object Call(MonoBehaviour b, string name, params object[] args)
		{
			System.Type[] types = Array.ConvertAll(args, a => a.GetType());
			string key = b.GetType().FullName + "." + name + "/" + types.Length;
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (System.Type t = b.GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
				methods[key] = method;
			}
			if (method == null)
				return null;
			try
			{
				return method.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			Coroutine c = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		// Works on the coroutine that is running too: it is not resumed again.
		internal static void StopCoroutine(Coroutine c)
		{
			if (c == null)
				return;
			c.done = true;
			coroutines.Remove(c);
		}

		private static void StepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && Ready(c))
					Advance(c);
			}
		}

		private static bool Ready(Coroutine c)
		{
			if (Time.frameCount < c.resumeFrame || now + 1e-6 < c.resumeTime)
				return false;
			if (c.waitFor is Coroutine nested)
				return nested.done;
			if (c.waitFor is AsyncOperation operation)
				return operation.isDone;
			return true;
		}

		// Runs the coroutine to its next yield: null or a number waits a frame, WaitForSeconds game time,
		// an AsyncOperation until it is done (at least a frame), a Coroutine (or IEnumerator) until it ends.
		private static void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || c.done)
			{
				StopCoroutine(c);
				return;
			}
			object yielded = c.routine.Current;
			c.resumeFrame = Time.frameCount + 1;
			c.resumeTime = 0;
			c.waitFor = null;
			if (yielded is WaitForSeconds wait)
				c.resumeTime = now + wait.seconds;
			else if (yielded is Coroutine || yielded is AsyncOperation)
				c.waitFor = yielded;
			else if (yielded is IEnumerator nested)
				c.waitFor = StartCoroutine(c.owner, nested);
		}

		// ---- destroying ----

		private static void DestroyPending()
		{
			while (pendingDestroys.Count > 0)
			{
				Object[] due = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in due)
					DestroyNow(o);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				go.transform.Detach();
				MarkDestroyed(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform)
					return;
				c.gameObject.Components.Remove(c);
				MarkDestroyed(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			go.transform.destroyed = true;
			foreach (Component c in go.Components.ToArray())
				MarkDestroyed(c);
			foreach (Transform child in go.transform.Children.ToArray())
				MarkDestroyed(child.gameObject);
		}

		private static void MarkDestroyed(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour b)
			{
				Call(b, "OnDestroy");
				coroutines.FindAll(co => ReferenceEquals(co.owner, b)).ForEach(StopCoroutine);
			}
		}
	}
}
