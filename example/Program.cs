// The host: does the engine's part for PokeClicker. It makes the Game object, runs frames and turns
// typed commands (one per line on standard input) into input; see the README for the commands.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

class Program
{
	/// <summary>
	/// The length of the frame run after each command, matching Engine.Run's step.
	/// </summary>
	const float FRAME = 0.1f;

	static void Main(string[] args)
	{
		// Set before the Game is created, so that any code run while it is made already sees this
		// folder.
		Application.persistentDataPath = args.Length > 0 ? args[0] : "save";
		new GameObject("Game").AddComponent<Game>();
		// One frame first, so the new behaviours get Start before the first command.
		Engine.Frame(FRAME);

		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
		{
			// Splits into the command word and everything after it: "type Panel/Code Input ABC"
			// gives "type" and "Panel/Code Input ABC".
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : string.Empty;
			switch (words[0])
			{
				case "":
					break;
				case "wait":
					float seconds;
					if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
						goto default;
					Engine.Run(seconds);
					break;
				case "tap":
					int taps = 1;
					// No argument means one tap. A number taps that many times, with a frame after
					// each tap, and zero or a negative number taps nothing.
					if (rest.Length > 0 && !int.TryParse(rest, out taps))
						goto default;
					for (int i = taps; i > 0; i--)
					{
						// Invokes the listeners directly, without Engine.Click's checks that the
						// button is shown and interactable.
						GameObjectRef.MonsterImage.GetComponent<Button>().onClick.Invoke();
						Engine.Frame(FRAME);
					}
					break;
				case "click":
					Report(Engine.Click(rest));
					break;
				case "type":
					// The text is the last word, so the path may contain spaces: "Panel/Code Input
					// ABC" types "ABC" into "Panel/Code Input".
					int split = rest.LastIndexOf(' ');
					if (split < 0)
						goto default;
					Report(Engine.Type(rest.Substring(0, split), rest.Substring(split + 1)));
					break;
				case "back":
					Engine.PressKey(KeyCode.Escape);
					Engine.Frame(FRAME);
					break;
				case "screen":
					Console.WriteLine("== screen");
					Console.Write(Engine.Screen());
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine("unknown command or arguments: " + line);
					break;
			}
		}

		// When input ends without quit, quitting here still runs OnApplicationQuit and saves
		// PlayerPrefs.
		if (!Engine.HasQuit)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Prints the error if there is one, and advances a frame either way.
	/// </summary>
	static void Report(string error)
	{
		if (error != null)
		{
			Console.WriteLine(error);
		}
		Engine.Frame(FRAME);
	}
}
