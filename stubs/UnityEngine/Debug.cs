// Stands in for the Unity engine: Debug (to standard error, and Application.logMessageReceived as the engine raises it).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		[ThreadStatic] private static bool reporting;

		// True when the stand-in is built in Debug, as a development build of the engine.
		public static bool isDebugBuild
		{
#if DEBUG
			get { return true; }
#else
			get { return false; }
#endif
		}

		public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), ""); }

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		private static void Write(LogType type, string condition, string stackTrace)
		{
			string prefix = type == LogType.Log ? "" : type + ": ";
			Console.Error.WriteLine(prefix + condition + (type == LogType.Exception ? "\n" + stackTrace : ""));
			if (reporting)
				return;
			reporting = true;
			try
			{
				Application.RaiseLogMessage(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception in a logMessageReceived handler: " + e);
			}
			finally
			{
				reporting = false;
			}
		}
	}
}
