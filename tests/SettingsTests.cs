/*
 * Checks the settings menu through GameRun plays: toggles saved across restarts, the stats, help,
 * support and debug entries, the redeem-code flow with and without a server, and the analytics
 * events logged in play. The redeem test starts RedeemServer from the test output folder as a
 * child dotnet process, waits for its first output line and kills it in a finally block, so the
 * server stops even when an assertion fails.
 */
using System.Diagnostics;

namespace PokeClicker.Tests;

public class SettingsTests
{
	static readonly string[] Toggles = { "Music", "Sound", "Notifications", "Preload Ads", "Force E Notation", "Debug" };
	static readonly string[] DebugItems = { "Give Candy", "Insta Kill", "Skip to boss", "Give all monsters", "Fast forward 2 hrs", "Throw Exception Now", "Skip 100 levels" };

	[Fact]
	public void TogglesAreKeptAcrossRestartsAndMusicOffIsSilent()
	{
		string folder = GameRun.NewDataFolder();
		var first = GameRun.PlayIn(folder, Toggles.Select(toggle => $"click {GameRun.Settings}/{toggle}").Prepend(GameRun.SettingsTab).Append("screen").ToArray());
		var second = GameRun.PlayIn(folder, GameRun.SettingsTab, "screen");

		// One click each turns Music, Sound and Notifications OFF and the other three ON, and the
		// second start reads them back from the save; with music off neither start plays audio.
		Assert.Equal(new[] { "OFF", "OFF", "OFF", "ON", "ON", "ON" }, Toggles.Select(toggle => second.Text($"{GameRun.Settings}/{toggle}/Toggle")));
		Assert.DoesNotContain("[audio:", first.Screen);
		Assert.DoesNotContain("[audio:", second.Screen);
		Assert.DoesNotContain("Ads initialized", first.Errors); // Preload Ads off at its start, on at the next
		Assert.Contains("Ads initialized", second.Errors);
	}

	[Fact]
	public void SettingsShowStatsHelpSupportAndTheDebugItems()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { GameRun.SettingsTab, $"click {GameRun.Settings}/Contact Support",
			$"click {GameRun.Settings}/How To Play", $"click {GameRun.Settings}/Stats", "screen" }).ToArray());

		// exp, taps, bosses defeated
		string[] stats = run.Text(GameRun.Dialog + "StatsDialog(Clone)/Values").Split("\\n");
		Assert.Equal(("25", "36", "1"), (stats[0], stats[7], stats[12]));
		Assert.True(run.Shows(GameRun.Dialog + "HelpDialog(Clone)/Button Panel/Dialog Button [button]"));
		// Contact Support opens a mail link, which the run logs as an OpenURL line.
		Assert.Contains("OpenURL mailto:support@zalvolor.com", run.Output);
		Assert.All(DebugItems, item => Assert.Equal(item, run.Text($"{GameRun.Settings}/{item}/Button/Text")));
	}

	[Fact]
	public void RedeemCodeRefusesShortCodesAndAsksTheServer()
	{
		string code = $"type {GameRun.Settings}/Redeem Code/Code ", redeem = $"click {GameRun.Settings}/Redeem Code/Button";
		string message = GameRun.Dialog + "OneButtonDialog(Clone)/Text: ";
		// ABC12 is one character short of six; WELCOME1 passes that check, and with no server
		// running the request fails.
		var offline = GameRun.Play(GameRun.SettingsTab, code + "ABC12", redeem, "screen", "back", code + "WELCOME1", redeem, "screen");
		Assert.Contains(message + "A code has at least 6 characters.", offline.Output);
		Assert.True(offline.Shows(message + "Could not reach the server. Please try again later."));

		string folder = AppContext.BaseDirectory;
		Assert.True(File.Exists(Path.Combine(folder, "RedeemServer.dll")));
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, WorkingDirectory = folder };
		start.ArgumentList.Add(Path.Combine(folder, "RedeemServer.dll"));
		start.ArgumentList.Add(Path.Combine(folder, "Resources/Data/data.json"));
		using var server = Process.Start(start);
		try
		{
			// Reading one line waits until the server reports it is listening, so no request is
			// sent before it is up.
			Assert.StartsWith("listening on", server.StandardOutput.ReadLine());
			var online = GameRun.Play(GameRun.SettingsTab, code + "NOSUCH1", redeem, "screen", "back", code + "WELCOME1", redeem, "screen");
			Assert.Contains(message + "This code was not found or has already been redeemed.", online.Output);
			// Only WELCOME1 pays, 50 coins, after NOSUCH1 is refused.
			Assert.Equal("50", online.Text("Canvas/Hud/Hard Currency Display"));
			Assert.Contains("/Text: You received 50 Coins!", online.Screen);
		}
		finally
		{
			server.Kill();
		}
	}

	[Fact]
	public void AnalyticsRecordsEventsInOrderAndAnExceptionAsAnError()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { GameRun.SettingsTab, GameRun.DebugItem("Throw Exception Now"), "tap 1", "screen" }).ToArray());

		string[] expected = { "catchMonster", "bossDefeat", "levelMilestone", "applicationError" };
		// The event name is the third word of each line; keeping only the expected names checks
		// that these four come once each and in this order, whatever else is logged between them.
		var events = run.Errors.Split('\n').Where(line => line.StartsWith("DDNA event ")).Select(line => line.Split(' ')[2]);
		Assert.Equal(expected, events.Where(expected.Contains));
		Assert.Contains("\"errorMsg\":\"Exception: Manual exception thrown.\"", run.Errors);
		Assert.Equal("9 HP", run.Text("Canvas/Battle/Health Text"));
	}
}
