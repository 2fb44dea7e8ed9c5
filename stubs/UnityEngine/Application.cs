// Stands in for the Unity engine: Application (a desktop player), RuntimePlatform, LogType and SystemInfo.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum LogType
	{
		Error = 0,
		Log = 3,
		Exception = 4
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		private static string dataPath;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string identifier { get { return "com.ZalvoLor.PokeClicker"; } }
		public static bool isEditor { get { return false; } }

		// The host may set the folder; by default a "save" folder under the current directory. It is made when asked for.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
					dataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set
			{
				dataPath = Path.GetFullPath(value);
				Directory.CreateDirectory(dataPath);
			}
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}

		// Calls OnApplicationQuit on the behaviours, saves PlayerPrefs and sets Engine.HasQuit; the host then ends.
		public static void Quit()
		{
			if (Engine.HasQuit)
				return;
			Engine.SendToBehaviours("OnApplicationQuit");
			PlayerPrefs.Save();
			Engine.HasQuit = true;
		}

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
				logMessageReceived(condition, stackTrace, type);
		}
	}

	public static class SystemInfo
	{
		private static string deviceId;

		// A stable id for this machine (from its machine id or name).
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId == null)
				{
					string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
					seed += Environment.MachineName;
					deviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
				}
				return deviceId;
			}
		}
	}
}
