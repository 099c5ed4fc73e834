// Stand-in for Debug: one line per message on the console.
using System;
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine("[Log] " + message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("[Error] " + message); }
		public static void LogException(Exception exception)
		{
			// Only the first line of the stack trace is printed, unlike Unity, which logs the
			// whole trace.
			string sAt = exception.StackTrace == null ? "" : " " + exception.StackTrace.TrimStart().Split('\n')[0].Trim();
			Console.Out.WriteLine("[Exception] " + exception.GetType().Name + ": " + exception.Message + sAt);
		}
	}
}
