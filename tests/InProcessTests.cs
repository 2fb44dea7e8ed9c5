/*
 * Tests share one game started inside the test process, so they can set a store approval or the
 * next ad result through static hooks before clicking. All of them work on the same static player
 * and managers, so each compares coins against a count read first and closes the dialogs it
 * opened. SaveOf writes a changed player through the game's own save code into a new folder, which
 * a separate GameRun load then reads.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

namespace PokeClicker.Tests;

// The game started once in the test process, as the host starts it: its managers are static
public sealed class InProcessGame
{
	/// <summary>
	/// The data folder is switched to a new one before the Game component is added, so startup
	/// reads and writes there; one frame is run so startup is done before the first test clicks.
	/// </summary>
	public InProcessGame()
	{
		Application.persistentDataPath = GameRun.NewDataFolder();
		new GameObject("Game").AddComponent<Game>();
		Engine.Frame(0.1f);
	}
}

/// <summary>
/// xUnit gives every test in this collection the same InProcessGame and runs them one at a time,
/// which the shared static state needs.
/// </summary>
[CollectionDefinition("In process")]
public class InProcessCollection : ICollectionFixture<InProcessGame> { }

// Only a test's own call can approve a purchase or choose an ad's result, so these play the game in the test process
[Collection("In process")]
public class InProcessTests
{
	// the fixture has started the game
	public InProcessTests(InProcessGame game) { }

	/// <summary>
	/// Any non-null result from Engine.Click fails the test; the 0.3 s run afterwards lets the
	/// click take effect and any dialog open before the next step.
	/// </summary>
	static void Click(string path)
	{
		Assert.Null(Engine.Click(path));
		Engine.Run(0.3f);
	}

	static int Coins() => PlayerModel.player.hardCurrency;

	// A data folder holding a save of the current player as changed, written by the game itself
	static string SaveOf(Action<Player> change)
	{
		Player current = PlayerModel.player, changed = JsonUtility.FromJson<Player>(JsonUtility.ToJson(current));
		change(changed);
		// The JSON round trip gave a separate Player, and it stands in as the current player only
		// for Save and Commit; putting the live one back keeps the shared game as it was for later
		// tests.
		PlayerModel.player = changed;
		PlayerModel.Save();
		PlayerModel.Commit();
		PlayerModel.player = current;
		string folder = GameRun.NewDataFolder();
		File.Copy(Path.Combine(Application.persistentDataPath, "info.dat"), Path.Combine(folder, "info.dat"));
		return folder;
	}

	[Fact]
	public void OnlyAnApprovedCoinPackPaysItsCoins()
	{
		var unpaid = GameRun.Play("click Canvas/Menu Buttons/Iap Menu Button", "click Canvas/Menus/Iap Menu/Store List/IapProductRow(Clone)[0]/Button Panel/Buy Button", "screen");
		Assert.Contains("Purchase coins_small: unpaid", unpaid.Errors);
		Assert.Contains("Purchase failed: coins_small", unpaid.Errors);
		Assert.Equal("0", unpaid.Text("Canvas/Hud/Hard Currency Display"));

		int coins = Coins();
		Click("Canvas/Menu Buttons/Iap Menu Button");
		UnityPurchasing.ApprovePurchase("coins_small");
		Click("Canvas/Menus/Iap Menu/Store List/IapProductRow(Clone)[0]/Button Panel/Buy Button");
		// With 5 coins before, the HUD must read 105; the trailing newline keeps 1050 from
		// matching.
		Assert.Contains($"Canvas/Hud/Hard Currency Display: {coins + 100}\n", Engine.Screen());
		Assert.Contains(GameRun.Dialog + "OneButtonDialog(Clone)/Text: You received 100 Coins!", Engine.Screen());
		Click(GameRun.Dialog + "OneButtonDialog(Clone)/Button Panel/Button");
	}

	[Fact]
	public void ASkippedAdPaysNothing()
	{
		int coins = Coins();
		// The finally puts back Finished even if a click fails, since the other ad tests expect a
		// completed ad.
		Advertisement.nextResult = ShowResult.Skipped;
		try
		{
			Click("Canvas/Battle/Watch Ad Button");
			Click(GameRun.Dialog + "TwoButtonDialog(Clone)/Button Panel/Button");
		}
		finally
		{
			Advertisement.nextResult = ShowResult.Finished;
		}
		Assert.Contains(GameRun.Dialog + "OneButtonDialog(Clone)/Text: Video skipped!", Engine.Screen());
		Assert.Equal(coins, Coins());
		Click(GameRun.Dialog + "OneButtonDialog(Clone)/Button Panel/Button");
	}

	[Fact]
	public void AnAdThatNeverLoadsFailsAndTheNextOnePlays()
	{
		int coins = Coins();
		Advertisement.hasAds = false;
		try
		{
			Click("Canvas/Battle/Watch Ad Button");
			Click(GameRun.Dialog + "TwoButtonDialog(Clone)/Button Panel/Button");
			// With no ads available, 10 s lets the ad wait give up and show its message.
			Engine.Run(10);
		}
		finally
		{
			Advertisement.hasAds = true;
		}
		Assert.Contains(GameRun.Dialog + "OneButtonDialog(Clone)/Text: No videos available! Try again in an hour.", Engine.Screen());
		Click(GameRun.Dialog + "OneButtonDialog(Clone)/Button Panel/Button");
		Click("Canvas/Battle/Watch Ad Button");
		Click(GameRun.Dialog + "TwoButtonDialog(Clone)/Button Panel/Button");
		Assert.True(Coins() > coins);
		Click(GameRun.Dialog + "OneButtonDialog(Clone)/Button Panel/Button");
	}

	[Fact]
	public void AnOlderSaveGetsOnlyTheMigrationsItMisses()
	{
		// a save from before the last two migrations and monster groups 3 and up
		string folder = SaveOf(old =>
		{
			old.monstersList.RemoveRange(3, old.monstersList.Count - 3);
			old.migrationVersion = 4;
			old.dust = 1;
		});

		var first = GameRun.PlayIn(folder, "screen");
		Assert.Equal("???", first.Text(GameRun.Heroes + "[6]/Panel/Name"));
		// RefundBonus14 (2 ^ level 0 dust) runs, and once only
		Assert.Equal("2 (+0)", first.Text("Canvas/Hud/Dust Text"));
		// A second load still reads 2, not 3: the first load recorded the migration, so 1 + 2^0 is
		// paid once.
		Assert.Equal("2 (+0)", GameRun.PlayIn(folder, "screen").Text("Canvas/Hud/Dust Text"));
	}

	[Fact]
	public void AnAchievementASaveHasAlreadyMetIsReadyToClaimAtLoad()
	{
		string achievement = "Canvas/Menus/Achievements Menu/Achievements List/Achievement Item(Clone)[2]";
		string folder = SaveOf(old =>
		{
			old.achievementsList.Clear();
			old.numBossesDefeated = 1;
		});

		var run = GameRun.PlayIn(folder, "click Canvas/Menu Buttons/Achievements Menu Button", "screen");
		Assert.Equal("Defeat 1 bosses", run.Text(achievement + "/Description Text"));
		Assert.True(run.Shows(achievement + "/Button Panel/Reward Button [button]"));
	}

	[Fact]
	public void HeroAtItsEvolutionLevelWithTooLittleCandyCannotEvolve()
	{
		string folder = SaveOf(old =>
		{
			// Level 4999 with 1e30 exp lets one level-up click reach 5000, the evolution level,
			// while 4 tokens are too little candy until Give Candy.
			old.monstersList[1].MarkCaught();
			old.monstersList[1].level = 4999;
			old.monstersList[1].evolutionTokens = 4;
			old.exp = 1e30;
			old.level = 1; // past the tutorial boss, whose catch would give candy
		});

		string levelUp = "click " + GameRun.Heroes + "[1]/Level Up Button Panel/Level Up Button";
		var run = GameRun.PlayIn(folder, "click Canvas/Menu Buttons/Heroes Menu Button", levelUp, "screen",
			GameRun.SettingsTab, GameRun.DebugItem("Give Candy"), "click Canvas/Menu Buttons/Heroes Menu Button", levelUp, "screen");
		Assert.Contains(GameRun.Heroes + "[1]/Panel/Level: Lv. 5000", run.Lines(0));
		Assert.DoesNotContain("Canvas/Battle/Evolution Button [button]", run.Lines(0));
		Assert.True(run.Shows("Canvas/Battle/Evolution Button [button]"));
	}

	[Fact]
	public void ADeletedPlayerIsGoneWithItsBackup()
	{
		Player current = PlayerModel.player;
		for (int commit = 0; commit < 2; commit++) // the second keeps the first as info.dat.old
		{
			PlayerModel.Save();
			PlayerModel.Commit();
		}
		// Two commits leave both info.dat and its backup, and Delete has to remove both; the live
		// player object is put back so the shared game keeps running.
		PlayerModel.Delete();
		PlayerModel.player = current;

		Assert.Contains("Creating new player", GameRun.PlayIn(Application.persistentDataPath, "screen").Errors);
	}
}
