// Stands in for the Unity engine: GameObject, whose scene builds itself from the paths the code asks for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		private readonly RectTransform rectTransform;
		private readonly List<Component> components = new List<Component>();
		private bool active = true;

		// A new object is a root of the scene, as in the engine.
		public GameObject(string name) : this(name, true)
		{
		}

		// Prefabs and clones are made outside the scene.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			rectTransform = new RectTransform();
			rectTransform.gameObject = this;
			if (inScene)
				Engine.roots.Add(this);
		}

		public Transform transform { get { return rectTransform; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.parent)
					if (!t.gameObject.active)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		// Gives the component, adding a blank one where the object has none (no scene or prefab is written).
		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			Component found = FindComponent(type);
			if ((object)found == null && !type.IsAbstract)
				found = AddComponent(type);
			return found;
		}

		internal Component FindComponent(Type type)
		{
			if (type.IsAssignableFrom(typeof(RectTransform)))
				return rectTransform;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (type.IsAssignableFrom(typeof(RectTransform)))
				return rectTransform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour b)
				Engine.Awake(b);
			return c;
		}

		private void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
				Engine.behaviours.Add(b);
		}

		internal List<Component> Components { get { return components; } }

		internal GameObject Clone(string cloneName)
		{
			GameObject copy = new GameObject(cloneName, false);
			copy.active = active;
			rectTransform.CopyTo(copy.rectTransform);
			foreach (Component c in components)
				copy.Attach(c.Copy());
			foreach (Transform child in rectTransform.Children)
				child.gameObject.Clone(child.gameObject.name).transform.SetParent(copy.transform, false);
			return copy;
		}

		// Gives the scene object at this path ("Canvas/Battle/Monster Image"), making blank ones where the scene has none.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			GameObject root = Engine.FindNamed(null, parts[0]);
			if ((object)root == null)
				root = new GameObject(Engine.SegmentName(parts[0]));
			if (parts.Length == 1)
				return root;
			return root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		}
	}
}
