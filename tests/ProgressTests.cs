/*
 * Plays the game through GameRun to check progression: buying bonuses with Mystic Dust and how the
 * buy factor decides when a bonus reads Maxed, claiming achievement tiers and keeping them after a
 * reload, and what ascension resets and keeps. Each test builds one command list from the
 * tutorial, debug skips and clicks, then reads a numbered screen with Lines and the final state
 * with Text and Shows. The constants hold scene paths and commands the tests share; every use of
 * Skip comes after the settings tab is opened.
 */
namespace PokeClicker.Tests;

public class ProgressTests
{
	static readonly string Skip = GameRun.DebugItem("Skip 100 levels");
	const string Ascend = "click Canvas/Battle/Ascension Button";
	const string Confirm = "click " + GameRun.Dialog + "TwoButtonDialog(Clone)/Button Panel/Button";
	const string Bonus = "Canvas/Menus/Bonuses Menu/Bonus List/BonusItem(Clone)";
	const string BonusesTab = "click Canvas/Menu Buttons/Bonuses Menu Button";
	const string BuyFactor = "click Canvas/Menus/Bonuses Menu/Bonus Buy Factor Button";
	const string Achievement = "Canvas/Menus/Achievements Menu/Achievements List/Achievement Item(Clone)";
	const string AchievementsTab = "click Canvas/Menu Buttons/Achievements Menu Button";
	const string Counter = "Canvas/Menu Buttons/Achievements Menu Button/Achievements Counter/Text";

	[Fact]
	public void MysticDustBuysABonusThatTakesEffect()
	{
		// The tutorial leaves enough dust for Shortcut level 1 (bonus 7), after which the HUD
		// reads 0 dust and each level has one monster fewer: 10 becomes 9, shown as (1/9). One
		// factor click sets 10x, so bonus 0 costs 55 and, with no dust left, its button is
		// disabled.
		var run = GameRun.Play([.. GameRun.Tutorial, BonusesTab, "click " + Bonus + "[7]/Button Panel/Buy Button", BuyFactor, "screen"]);

		Assert.Equal("Shortcut (Level 1)", run.Text(Bonus + "[7]/Panel/Name"));
		Assert.Equal("1 fewer monsters per level (-1 per level).", run.Text(Bonus + "[7]/Panel/Description Text"));
		Assert.Equal("(1/9)", run.Text("Canvas/Hud/Monster Num Text"));
		Assert.Equal("0 (+0)", run.Text("Canvas/Hud/Dust Text"));
		Assert.Equal("10x", run.Text("Canvas/Menus/Bonuses Menu/Bonus Buy Factor Button/Level Up Multiplier Text"));
		Assert.Equal("55", run.Text(Bonus + "[0]/Button Panel/Buy Button/Cost Panel/Cost"));
		Assert.True(run.Shows(Bonus + "[0]/Button Panel/Buy Button [button, disabled]"));
	}

	[Fact]
	public void BonusIsMaxedWhenTheBuyFactorWouldPassItsMaxLevel()
	{
		string shortcut = "click " + Bonus + "[7]/Button Panel/Buy Button";
		// Five 100-level skips and an ascension give dust to spend; the factor is clicked once
		// before the first screen and five more times before the second.
		var run = GameRun.Play([.. GameRun.Tutorial, GameRun.SettingsTab, Skip, Skip, Skip, Skip, Skip, Ascend, Confirm, BonusesTab,
			BuyFactor, "screen", BuyFactor, BuyFactor, BuyFactor, BuyFactor, BuyFactor, "screen", BuyFactor, .. Enumerable.Repeat(shortcut, 6), "screen"]);
		var tenfold = run.Lines(0);
		var hundredThousandfold = run.Lines(1);

		// A bonus reads Maxed once buying at the factor would pass its max level: bonus 3 reads
		// Buy at 10x but Maxed at the larger factor, while bonus 0 still reads Buy there.
		Assert.Contains(Bonus + "[7]/Button Panel/Buy Button/Buy Text: Maxed", tenfold);
		Assert.Contains(Bonus + "[3]/Button Panel/Buy Button/Buy Text: Buy", tenfold);
		Assert.Contains(Bonus + "[3]/Button Panel/Buy Button/Buy Text: Maxed", hundredThousandfold);
		Assert.Contains(Bonus + "[0]/Button Panel/Buy Button/Buy Text: Buy", hundredThousandfold);
		// Six Shortcut clicks stop at level 5, so the count falls from 10 to 5 monsters, shown as
		// (1/5).
		Assert.Equal("Shortcut (Level 5)", run.Text(Bonus + "[7]/Panel/Name"));
		Assert.Equal("Maxed", run.Text(Bonus + "[7]/Button Panel/Buy Button/Buy Text"));
		Assert.True(run.Shows(Bonus + "[7]/Button Panel/Buy Button [button, disabled]"));
		Assert.Equal("(1/5)", run.Text("Canvas/Hud/Monster Num Text"));
	}

	[Fact]
	public void ClaimingAnAchievementPaysCoinsAndShowsTheNextTier()
	{
		var run = GameRun.Play([.. GameRun.Tutorial, AchievementsTab, "screen",
			"click " + Achievement + "[2]/Button Panel/Reward Button", "click " + Achievement + "[0]/Button Panel/Reward Button", "screen"]);
		// After the tutorial boss, achievement 2 ("Defeat 1 bosses") stands at 1/1 and two rewards
		// wait; claiming it pays 5 coins, moves it to the 10-boss tier at 1/10 and drops the
		// counter to 1.
		var before = run.Lines(0);

		Assert.Contains(Achievement + "[2]/Progress Panel/Text: 1/1", before);
		Assert.Contains(Achievement + "[2]/Button Panel/Reward Button [button]", before);
		Assert.Contains(Counter + ": 2", before);
		Assert.Equal("5", run.Text("Canvas/Hud/Hard Currency Display"));
		Assert.Equal("Defeat 10 bosses", run.Text(Achievement + "[2]/Description Text"));
		Assert.Equal("1/10", run.Text(Achievement + "[2]/Progress Panel/Text"));
		Assert.Equal("10", run.Text(Achievement + "[2]/Button Panel/Reward Button/Text"));
		Assert.True(run.Shows(Achievement + "[2]/Button Panel/Reward Button [button, disabled]"));
		Assert.Equal("Achievements (1/45)", run.Text("Canvas/Hud/Achievement Count Text"));
		Assert.Equal("1", run.Text(Counter));
		Assert.Contains(Achievement + "[0]/Button Panel/Reward Button is not interactable", run.Output);
	}

	[Fact]
	public void AchievementTiersRunOutAndStayCollectedAfterAReload()
	{
		string folder = GameRun.NewDataFolder(), claim = "click " + Achievement + "[0]/Button Panel/Reward Button";
		var run = GameRun.PlayIn(folder, [.. GameRun.Tutorial, GameRun.SettingsTab, Skip, AchievementsTab, claim, claim, claim, claim, "screen"]);
		// The reload runs in the same folder, so equal coins and counts show that the four claims
		// were saved.
		var reloaded = GameRun.PlayIn(folder, AchievementsTab, "screen");

		foreach (var game in new[] { run, reloaded })
		{
			Assert.Equal("35", game.Text("Canvas/Hud/Hard Currency Display"));
			Assert.Equal("Beat level 100", game.Text(Achievement + "[0]/Description Text"));
			// Once its last tier, "Beat level 100", is claimed, achievement 0 has no Reward button
			// left.
			Assert.DoesNotContain(Achievement + "[0]/Button Panel/Reward Button", game.Screen);
			Assert.Equal("Achievements (3/45)", game.Text("Canvas/Hud/Achievement Count Text"));
		}
	}

	[Fact]
	public void AscensionAfterLevel100BanksTheDustAndStartsOver()
	{
		var run = GameRun.Play([Ascend, "screen", "click " + GameRun.Dialog + "OneButtonDialog(Clone)/Button Panel/Button", .. GameRun.Tutorial,
			GameRun.SettingsTab, Skip, "screen", Skip, Skip, GameRun.DebugItem("Skip to boss"), "click Canvas/Battle/Advance To Boss Button", "click Canvas/Menu Buttons/Heroes Menu Button",
			"click " + GameRun.Heroes + "[1]/Level Up Button Panel/Level Up Button", Ascend, "screen", Confirm, "screen"]);
		// "1 (+7)" splits at '+' and ')' into "1 (", "7" and "", so index 1 is the pending 7, read
		// from the screen just before confirming.
		string dust = run.Lines(2).Text("Canvas/Hud/Dust Text").Split('+', ')')[1];

		// The first Ascend, at the start of a new game, only shows the locked message.
		Assert.Contains(GameRun.Dialog + "OneButtonDialog(Clone)/Text: Beat Level 100 to unlock ascension.", run.Lines(0));
		// Bosses drop dust from level 100 on: of the first 100 levels only the level 100 boss may have
		Assert.Contains(run.Lines(1).Text("Canvas/Hud/Dust Text"), new[] { "1 (+0)", "1 (+1)" });
		Assert.NotEqual("0", dust);
		Assert.Contains(run.Lines(2), line => line.EndsWith("gaining " + dust + " Mystic Dust from this ascension."));
		Assert.Equal("Level 1", run.Text("Canvas/Hud/Level Text"));
		// Confirming adds the pending dust to the banked 1: with 7 pending the HUD reads 8 (+0).
		Assert.Equal(1 + int.Parse(dust) + " (+0)", run.Text("Canvas/Hud/Dust Text"));
		Assert.Equal("Lv. 0", run.Text(GameRun.Heroes + "[1]/Panel/Level"));
		Assert.Equal("0", run.Text("Canvas/Hud/Exp Text"));
		// ascending from a boss fight leaves it: no retreat, no boss music
		Assert.False(run.Shows("Canvas/Battle/Back Button [button]"));
		Assert.True(run.Shows("Game [audio: Main]"));
	}

	[Fact]
	public void AbilitiesAreKeptThroughAscensionsFromTheTwentyFifth()
	{
		string tapper = "click " + GameRun.Heroes + "[0]/", info = GameRun.Dialog + "HeroInfoDialog(Clone)/";
		string ability = info + "Upgrades Scroll Panel/Upgrades List/UpgradeItem(Clone)[0]";
		// 24 rounds of skip, ascend and confirm make 24 ascensions, so the later Ascend is the
		// 25th; the screen before it has no unlock message, the final one does.
		var run = GameRun.Play([.. GameRun.Tutorial, GameRun.SettingsTab, .. Enumerable.Repeat(new[] { Skip, Ascend, Confirm }, 24).SelectMany(c => c),
			Skip, "screen", "click Canvas/Menu Buttons/Heroes Menu Button", "click Canvas/Menus/Hero Level Up Factor Button",
			tapper + "Level Up Button Panel/Level Up Button", tapper + "Hero Image", "click " + ability + "/Button Panel/Buy Button",
			"click " + info + "Button Panel/Button", Ascend, Confirm, tapper + "Hero Image", "screen"]);
		string unlocked = GameRun.Dialog + "OneButtonDialog(Clone)/Text: You have now unlocked permanent ability upgrades!";

		Assert.DoesNotContain(unlocked, run.Lines(0));
		Assert.True(run.Shows(unlocked));
		// The Tapper's level resets, but its bought ability stays: no unlock text and no buy
		// button.
		Assert.Equal("Lv. 0", run.Text(GameRun.Heroes + "[0]/Panel/Level"));
		Assert.Equal("Sharp Finger", run.Text(ability + "/Panel/Name"));
		Assert.Null(run.Text(ability + "/Panel/Unlock Text"));
		Assert.DoesNotContain(ability + "/Button Panel/Buy Button", run.Screen);
	}
}
