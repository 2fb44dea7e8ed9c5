using System.Text.RegularExpressions;

namespace PokeClicker.Tests;

public class StoreTests
{
	const string Row = "Canvas/Menus/Iap Menu/Store List/StoreProductRow(Clone)";
	const string Confirm = "click " + GameRun.Dialog + "TwoButtonDialog(Clone)/Button Panel/Button";
	const string Close = "click " + GameRun.Dialog + "OneButtonDialog(Clone)/Button Panel/Button";
	const string Message = GameRun.Dialog + "OneButtonDialog(Clone)/Text";
	const string Coins = "Canvas/Hud/Hard Currency Display";
	const string StoreTab = "click Canvas/Menu Buttons/Iap Menu Button";
	const string WatchAd = "click Canvas/Battle/Watch Ad Button";
	const string Leafling = "click " + GameRun.Heroes + "[1]/Level Up Button Panel/Level Up Button";
	static readonly string Skip = GameRun.DebugItem("Skip 100 levels");

	static string Buy(int row) => "click " + Row + "[" + row + "]/Button Panel/Buy Button";

	static string[] Ads(int count) => Enumerable.Repeat(new[] { WatchAd, Confirm, Close }, count).SelectMany(c => c).ToArray();

	/// <summary>
	/// 15 rows clicked three times each gives 45 clicks, the achievement total shown on the HUD.
	/// </summary>
	static string[] Claims() => Enumerable.Range(0, 15)
		.SelectMany(group => Enumerable.Repeat("click Canvas/Menus/Achievements Menu/Achievements List/Achievement Item(Clone)[" + group + "]/Button Panel/Reward Button", 3)).ToArray();

	// Coins from the achievements of 300 skipped levels and of 25 ads, with an ascension between (exp 0, heroes at level 0)
	static string[] Wealth() => [.. GameRun.Tutorial, GameRun.SettingsTab, Skip, Skip, Skip, "click Canvas/Menu Buttons/Achievements Menu Button",
		.. Claims(), "click Canvas/Battle/Ascension Button", Confirm, .. Ads(25), .. Claims()];

	[Fact]
	public void CoinStoreGrantsExpDustDoubleDpsAndSuperFastMode()
	{
		// Lines(1) is the store before the Double DPS, dust and fast-mode buys, so the later
		// checks compare against it.
		var run = GameRun.Play([.. Wealth(), StoreTab, Buy(1), Confirm, "screen", Close, "click Canvas/Menu Buttons/Heroes Menu Button", Leafling,
			StoreTab, "screen", Buy(3), Confirm, Buy(2), Confirm, "screen", Close, Buy(5), Confirm, "wait 1", "screen"]);
		var before = run.Lines(1);
		string dust = Regex.Match(before.Text(Row + "[2]/Panel/Description Text"), "Get (.+) Mystic Dust").Groups[1].Value;

		Assert.Contains(Message + ": You received 100 XP!", run.Lines(0));
		// The ascension left exp at 0, so 90 is the bought 100 less what the Leafling level-up
		// spent.
		Assert.Equal("90", before.Text("Canvas/Hud/Exp Text"));
		Assert.Equal(2 * double.Parse(before.Text("Canvas/Hud/Dps Text")), double.Parse(run.Text("Canvas/Hud/Dps Text")));
		Assert.Contains(Row + "[3]/Panel/Name: Double DPS", before);
		// Double DPS is a one-time buy and leaves the store list.
		Assert.DoesNotContain("Double DPS", run.Screen);
		Assert.Contains(Message + ": You received " + dust + " Mystic Dust!", run.Lines(2));
		// The fast-mode timer starts just under five minutes, so one second later it reads 4:5x.
		Assert.Matches("^4:5[0-9]$", run.Text(Row + "[5]/Button Panel/Buy Button/Buy Text"));
		Assert.DoesNotContain(Row + "[6]/Button Panel/Buy Button", run.Screen);
		// Only the three buys after the Lines(1) screen count here, 300 + 40 + 25 = 365 coins.
		Assert.Equal(int.Parse(before.Text(Coins)) - 300 - 40 - 25, int.Parse(run.Text(Coins)));
	}

	// The Kupimon named by catch and candy dialogs
	static List<string> Hatched(string[] screen) => screen.Select(line => Regex.Match(line, ": You (?:caught|received 1) (\\w+)(?: Candy)?!$"))
		.Where(match => match.Success).Select(match => match.Groups[1].Value.ToLower()).ToList();

	[Fact]
	public void EggsHatchKupimonOfTheEggTableAndNeedEnoughCoins()
	{
		var eggs = Enumerable.Repeat(new[] { Buy(0), Confirm }, 8).SelectMany(c => c);
		// The first egg is tried with no coins to get the refusal dialog.
		var run = GameRun.Play([StoreTab, Buy(0), "screen", Close, .. Wealth(), StoreTab, "screen", .. eggs, "screen"]);
		var drops = Regex.Matches(run.Errors, "\"dropTableType\":\"(\\w+)\",\"dropTableItem\":\"(\\w+)\"").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToList();
		var hatched = Hatched(run.Lines(2));
		// Names already shown before the eggs are removed, so only new hatches are compared.
		Hatched(run.Lines(1)).ForEach(name => hatched.Remove(name));

		Assert.Contains(Message + ": You don't have enough Coins. Visit the shop to get more.", run.Lines(0));
		Assert.True(hatched.Distinct().Count() > 1);
		Assert.Equal(drops.Where(drop => drop.StartsWith("Kupimon ")).Select(drop => drop.Substring(8)).Order(), hatched.Order());
		// Eight eggs at 50 cost 400 coins, and each hardCurrency drop gives back 2.
		Assert.Equal(int.Parse(run.Lines(1).Text(Coins)) - 8 * 50 + 2 * drops.Count(drop => drop == "Currency hardCurrency"), int.Parse(run.Text(Coins)));
	}

	[Fact]
	public void AdsPayCoinsAndTheSuperAdComesTenMinutesIntoANewGame()
	{
		var run = GameRun.Play([.. GameRun.Tutorial, Leafling, .. Ads(1), StoreTab, Buy(4), Confirm, "screen", Close, "screen", "wait 1", "screen",
			"wait 585", "screen", "wait 10", "click Canvas/Battle/Super Ads Button", "screen", Confirm, "screen"]);
		int Health(int screen) => int.Parse(run.Lines(screen).Text("Canvas/Battle/Health Text").Split(' ')[0]);

		Assert.Equal("Super Fast Mode Enabled!", run.Lines(0).Text(Message));
		Assert.Equal("0:59", run.Lines(1).Text(Row + "[4]/Button Panel/Buy Button/Buy Text"));
		// Fast mode takes 4 HP off the boss in the one second between screens.
		Assert.Equal(4, Health(1) - Health(2));
		// After 586 seconds the super ad button is still hidden; ten seconds later it can be
		// clicked.
		Assert.Equal("10", run.Lines(3).Text(Coins));
		Assert.DoesNotContain("Canvas/Battle/Super Ads Button [button]", run.Lines(3));
		Assert.Equal("Watch a video for 25 Coins?", run.Lines(4).Text(GameRun.Dialog + "TwoButtonDialog(Clone)/Title"));
		Assert.Equal("35", run.Text(Coins));
		Assert.Equal("You received 25 Coins!", run.Text(Message));
		Assert.False(run.Shows("Canvas/Battle/Super Ads Button [button]"));
		Assert.Contains("Notification 1 in 04:00:00: Your bonus is ready!", run.Errors);
	}

	[Fact]
	public void TheTwentySixthAdInADayIsRefusedEvenAfterARestart()
	{
		string folder = GameRun.NewDataFolder(), limit = "You have reached a limit of 25 videos watched within 24 hours. Please try again in an hour.";
		// 10 + 1 + 1 + 13 = 25 ads, so the last WatchAd is the 26th.
		var run = GameRun.PlayIn(folder, [.. Ads(10), WatchAd, "screen", Confirm, Close, WatchAd, "screen", Confirm, Close, .. Ads(13), WatchAd, "screen"]);
		var restarted = GameRun.PlayIn(folder, WatchAd, "screen");

		// The 11th ad prompt has no count line; the 12th shows the 11 already watched.
		Assert.DoesNotContain(run.Lines(0), line => line.StartsWith(GameRun.Dialog + "TwoButtonDialog(Clone)/Text"));
		Assert.Equal("You have watched 11 of max 25 videos within the last 24 hours.", run.Lines(1).Text(GameRun.Dialog + "TwoButtonDialog(Clone)/Text"));
		// 25 ads at 10 coins each.
		Assert.Equal("250", run.Text(Coins));
		Assert.Equal(limit, run.Text(Message));
		// The same data folder keeps the ad count across the restart.
		Assert.Equal(limit, restarted.Text(Message));
	}

	[Fact]
	public void TreasureAppearsWithDpsAndPaysCoinsOnceInTenMinutes()
	{
		const string Treasure = "click Canvas/Battle/Random Spawn Button";
		// The treasure shows only after Leafling adds DPS; the second click comes within ten
		// minutes.
		var run = GameRun.Play([.. GameRun.Tutorial, "wait 121", "screen", Leafling, "wait 121", "screen", Treasure, "screen", "wait 121", Treasure, "screen"]);
		var first = Regex.Match(string.Join('\n', run.Lines(2)), @"ScrollingText\(Clone\): \+(\d+) XP\\n\+([1-3]) Coins");
		double Exp(int screen) => double.Parse(run.Lines(screen).Text("Canvas/Hud/Exp Text"));

		Assert.DoesNotContain("Canvas/Battle/Random Spawn Button [button]", run.Lines(0));
		Assert.Contains("Canvas/Battle/Random Spawn Button [button]", run.Lines(1));
		Assert.True(first.Success);
		Assert.Equal(first.Groups[2].Value, run.Lines(2).Text(Coins));
		Assert.Equal(Exp(1) + int.Parse(first.Groups[1].Value), Exp(2));
		Assert.Equal(2, Regex.Matches(run.Errors, "Treasure Clicked").Count);
		// The second click is logged but pays nothing, so coins stay at the first reward.
		Assert.Equal(first.Groups[2].Value, run.Text(Coins));
	}
}
