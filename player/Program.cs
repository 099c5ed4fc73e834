// The start: what Unity's player did for Sleep Attack. Builds the scenes, loads Boot and runs frames,
// reading typed commands as the phone's screen (see Host.Execute). Usage: SleepAttack [prefs-file] [obb-folder] < commands
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : "SleepAttack.prefs", args.Length > 1 ? args[1] : null);
		string sLine;
		while (!UnityHost.QuitRequested && (sLine = Console.ReadLine()) != null)
		{
			if (!Host.Execute(sLine)) Console.WriteLine("? " + sLine);
		}
		return 0;
	}
}
