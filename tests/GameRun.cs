using System.Diagnostics;

namespace PokeClicker.Tests;

// Plays the game through the example host, in its own process on its own data folder
// (the game's managers are static, so one process holds one game), and reads its screen.
public sealed class GameRun
{
	public const string Heroes = "Canvas/Menus/Heroes Menu/Heroes List/HeroItem(Clone)";
	public const string Settings = "Canvas/Menus/Settings Menu/Settings List";
	/// <summary>
	/// The trailing slash lets a dialog's clone name be appended directly.
	/// </summary>
	public const string Dialog = "Canvas/Dialog Panel/";
	/// <summary>
	/// This is a whole command, not a path like the constants above.
	/// </summary>
	public const string SettingsTab = "click Canvas/Menu Buttons/Settings Menu Button";

	// Beats the tutorial boss (level 0) by tapping and closes the catch dialog
	public static readonly string[] Tutorial = { "tap 40", "wait 1", "click " + Dialog + "OneButtonImageDialog(Clone)/Button Panel/Button" };

	public string Output { get; private set; }
	public string Errors { get; private set; }

	/// <summary>
	/// With no "== screen" marker yet, LastIndexOf gives -1 and Math.Max turns it into 0, so the
	/// whole output is returned.
	/// </summary>
	public string Screen => Output.Substring(Math.Max(0, Output.LastIndexOf("== screen")));

	// The lines of the n-th screen printed (0 = the first "screen" command)
	public string[] Lines(int n) => Output.Split("== screen")[n + 1].Split('\n');

	// Clicks a debug item of the Settings tab (shown in a Debug build)
	public static string DebugItem(string item) => "click " + Settings + "/" + item + "/Button";

	public static string NewDataFolder() => Directory.CreateTempSubdirectory("pokeclicker-").FullName;

	public static GameRun Play(params string[] commands) => PlayIn(NewDataFolder(), commands);

	// "@sleep SECONDS" waits real time before the next command
	public static GameRun PlayIn(string dataFolder, params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PokeClicker.Example.dll"));
		start.ArgumentList.Add(dataFolder);

		using var process = Process.Start(start);
		// Both streams are read asynchronously before any command is written, so a full output
		// pipe cannot block the host while input is sent.
		var output = process.StandardOutput.ReadToEndAsync();
		var errors = process.StandardError.ReadToEndAsync();
		foreach (string command in commands)
		{
			// "@sleep " is 7 characters long, so Substring(7) is just the number of seconds.
			if (command.StartsWith("@sleep "))
				Thread.Sleep(TimeSpan.FromSeconds(double.Parse(command.Substring(7))));
			else
				process.StandardInput.WriteLine(command);
		}
		// "quit" ends the host after the last command. Closing input also ends any read still
		// waiting.
		process.StandardInput.WriteLine("quit");
		process.StandardInput.Close();
		// Waits up to 120000 ms (2 minutes), then kills the whole process tree. Whatever was
		// printed by then is still returned.
		if (!process.WaitForExit(120000))
			process.Kill(true);
		// Result blocks until each stream reaches its end, which comes with the process exit.
		return new GameRun { Output = output.Result, Errors = errors.Result };
	}

	// The text shown at a path on the last screen, or null
	public string Text(string path) => Screen.Split('\n').Text(path);

	/// <summary>
	/// Matches a whole line exactly, not a prefix.
	/// </summary>
	public bool Shows(string line) => Screen.Split('\n').Contains(line);
}

public static class ScreenLines
{
	// The text at a path among a screen's lines, or null
	public static string Text(this string[] lines, string path) => lines.FirstOrDefault(line => line.StartsWith(path + ": "))?.Substring(path.Length + 2);
}
