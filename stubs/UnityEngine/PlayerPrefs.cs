// Stands in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json in Application.persistentDataPath (read when first asked, written on Save).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> prefs;
		private static string loadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, object> Prefs
		{
			get
			{
				string path = FilePath;
				// When Application.persistentDataPath changes, the prefs reload from the new file
				// and unsaved values are lost; Unity doesn't keep them under that path.
				if (prefs == null || loadedFrom != path)
				{
					prefs = File.Exists(path)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
						: new Dictionary<string, object>();
					loadedFrom = path;
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
		}

		public static void SetInt(string key, int value) { Prefs[key] = (long)value; }

		public static void Save()
		{
			if (prefs != null)
				File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(prefs, Formatting.Indented));
		}
	}
}
