// Stands in for the Unity engine: Resources (blank prefabs and art named by their path; TextAsset reads the output's Resources/ folder).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (!loaded.TryGetValue(key, out Object asset))
			{
				asset = Make(path, type);
				if ((object)asset != null)
					loaded[key] = asset;
			}
			return asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[] { (T)Make(path, typeof(T)) };
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}

		/// <summary>
		/// Any path gives a blank asset of the asked type, and only a TextAsset with no file gives
		/// null; Unity gives null for any missing asset.
		/// </summary>
		private static Object Make(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(GameObject))
				return new GameObject(name, false);
			if (type == typeof(TextAsset))
			{
				string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*") : new string[0];
				if (files.Length == 0)
					return null;
				return new TextAsset { name = name, text = File.ReadAllText(files[0]) };
			}
			if (typeof(Component).IsAssignableFrom(type))
				return new GameObject(name, false).GetComponent(type);
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}
}
