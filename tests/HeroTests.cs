/*
 * Plays scripted games through GameRun and checks the heroes: unlocking a hero by catching its
 * monster, candy from repeat catches, buying levels with exp at a chosen buy factor, the cost and
 * DPS formulas, abilities bought in the hero info dialog, and evolution. Heroes are addressed by
 * their index in the heroes list: index 1 is Leafling, caught by GameRun.Tutorial, and index 2 is
 * Emberpup. Lines(n) reads intermediate screen dumps, while Text, Shows and Screen read the last
 * one.
 */
namespace PokeClicker.Tests;

public class HeroTests
{
	const string HeroesTab = "click Canvas/Menu Buttons/Heroes Menu Button";
	/// <summary>
	/// Each click moves the buy factor on through 1x, 10x, 25x, 100x, 1000x and back to 1x.
	/// </summary>
	const string Factor = "click Canvas/Menus/Hero Level Up Factor Button";
	const string FactorText = "Canvas/Menus/Hero Level Up Factor Button/Level Up Multiplier Text";
	const string Info = GameRun.Dialog + "HeroInfoDialog(Clone)";
	/// <summary>
	/// The first upgrade item listed in the hero info dialog.
	/// </summary>
	const string Ability = Info + "/Upgrades Scroll Panel/Upgrades List/UpgradeItem(Clone)[0]";

	static string Hero(int group) => GameRun.Heroes + "[" + group + "]";
	static string LevelUp(int group) => "click " + Hero(group) + "/Level Up Button Panel/Level Up Button";
	/// <summary>
	/// Counts how often part occurs in text: splitting "a/b/a" on "a" gives three pieces, so 2.
	/// </summary>
	static int Count(string text, string part) => text.Split(part).Length - 1;

	[Fact]
	public void FirstCatchUnlocksTheHeroAndARepeatGivesCandy()
	{
		var run = GameRun.Play("screen", "tap 40", "wait 1", "screen", "click " + GameRun.Dialog + "OneButtonImageDialog(Clone)/Button Panel/Button",
			GameRun.SettingsTab, GameRun.DebugItem("Give all monsters"), GameRun.DebugItem("Skip to boss"), "click Canvas/Battle/Advance To Boss Button", GameRun.DebugItem("Insta Kill"), "wait 0.6", "screen",
			HeroesTab, "click " + Hero(1) + "/Hero Image", "click " + Hero(2) + "/Hero Image", "click " + Hero(3) + "/Hero Image", "click " + Hero(4) + "/Hero Image", "screen");

		Assert.Contains(Hero(1) + "/Panel/Name: ???", run.Lines(0));
		Assert.Contains(GameRun.Dialog + "OneButtonImageDialog(Clone)/Text: You caught Leafling!", run.Lines(1));
		Assert.Contains(Hero(1) + "/Panel/Name: Leafling", run.Lines(1));
		Assert.Contains(Hero(1) + "/Level Up Button Panel/Level Up Button/Level Up Text: Level Up", run.Lines(1));
		// The level-5 boss is already owned after Give all monsters, so its catch is a repeat: it
		// gives a candy instead of a new hero, and the analytics event says isNewMonster false.
		Assert.Contains(run.Lines(2), line => line.EndsWith(": +1 Candy"));
		Assert.Contains("\"isNewMonster\":false", run.Errors);
		Assert.Equal(1, Count(run.Screen, "/Candy Panel/Candy Text: 1 (+20% dps)")); // the boss's hero, one of the four
	}

	[Fact]
	public void HeroesLevelUpWithExpByTheBuyFactorAndCatchWhenUncaught()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { LevelUp(1), "screen", Factor, "screen", LevelUp(1), Factor, "screen", Factor, "screen", Factor, "screen", Factor, "screen",
			GameRun.SettingsTab, GameRun.DebugItem("Skip to boss"), HeroesTab, LevelUp(2), "screen" }).ToArray());

		Assert.Contains(Hero(1) + "/Panel/Level: Lv. 1", run.Lines(0));
		Assert.Contains(Hero(1) + "/Level Up Button Panel/Level Up Button/Cost Panel/Cost: 11", run.Lines(0));
		Assert.Contains("Canvas/Hud/Exp Text: 15", run.Lines(0));
		Assert.Contains(FactorText + ": 10x", run.Lines(1));
		// At 10x the cost is the rounded-up total of the ten next levels, not a sum of rounded
		// costs: 10 × (1.01^1 + … + 1.01^10) ≈ 105.67, so 106.
		Assert.Contains(Hero(1) + "/Level Up Button Panel/Level Up Button/Cost Panel/Cost: 106", run.Lines(1));
		Assert.Contains(Hero(1) + "/Level Up Button Panel/Level Up Button [button, disabled]", run.Lines(1));
		// With 15 exp against 106 the button is disabled, and clicking it anyway only logs that it
		// is not interactable.
		Assert.Contains(Hero(1) + "/Level Up Button Panel/Level Up Button is not interactable", run.Output);
		Assert.Equal(new[] { "25x", "100x", "1000x", "1x" }, new[] { 2, 3, 4, 5 }.Select(n => run.Lines(n)).Select(lines => lines.First(line => line.StartsWith(FactorText)).Substring(FactorText.Length + 2)));
		// By now the factor is back at 1x, and the Level Up button of the uncaught hero 2 catches
		// Emberpup, who then shows as Lv. 1.
		Assert.Contains(GameRun.Dialog + "OneButtonImageDialog(Clone)/Text: You caught Emberpup!", run.Screen);
		Assert.Equal("Emberpup", run.Text(Hero(2) + "/Panel/Name"));
		Assert.Equal("Lv. 1", run.Text(Hero(2) + "/Panel/Level"));
	}

	[Fact]
	public void HeroCostGrowsOnePercentALevelAndDpsWithLevelAndCandy()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { LevelUp(1), LevelUp(1), "screen", GameRun.SettingsTab, GameRun.DebugItem("Give Candy"), HeroesTab, "click " + Hero(1) + "/Hero Image", "screen" }).ToArray());

		Assert.Contains("Canvas/Hud/Exp Text: 4", run.Lines(0)); // 25 less 10 and 11
		Assert.Contains(Hero(1) + "/Level Up Button Panel/Level Up Button/Cost Panel/Cost: 11", run.Lines(0)); // ceil(10 * 1.01^level)
		Assert.Contains(Hero(1) + "/Panel/Dps: 4 DPS", run.Lines(0));
		Assert.Equal("84 DPS", run.Text(Hero(1) + "/Panel/Dps")); // 2 per level, +20% for each of 100 candy
		// The HUD total is Leafling's alone, the only hero caught: 4 × (1 + 100 × 20%) = 84.
		Assert.Equal("84", run.Text("Canvas/Hud/Dps Text"));
		Assert.Equal("100 (+2,000% dps)", run.Text(Info + "/Candy Panel/Candy Text"));
	}

	[Fact]
	public void AbilityUnlockedAtLevelTenIsBoughtWithExpAndDoublesTheHeroDps()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { LevelUp(1), GameRun.SettingsTab, GameRun.DebugItem("Fast forward 2 hrs"), HeroesTab, "click " + Hero(1) + "/Hero Image", "screen",
			"click " + Info + "/Button Panel/Button", Factor, LevelUp(1), "click " + Hero(1) + "/Hero Image", "screen", "click " + Ability + "/Button Panel/Buy Button", "screen" }).ToArray());

		Assert.Contains(Ability + "/Panel/Unlock Text: Unlocks at level 10", run.Lines(0));
		Assert.DoesNotContain(Ability + "/Button Panel/Buy Button [button]", run.Lines(0));
		Assert.Contains(Ability + "/Button Panel/Buy Button/Cost Panel/Cost: 100", run.Lines(1));
		// One level, then ten more at 10x, make Lv. 11, past the level-10 unlock: 2 × 11 = 22 DPS.
		Assert.Contains(Hero(1) + "/Panel/Dps: 22 DPS", run.Lines(1));
		Assert.Contains("Canvas/Hud/Exp Text: 2,789", run.Lines(1));
		// Once bought, the ability no longer offers a Buy Button.
		Assert.False(run.Shows(Ability + "/Button Panel/Buy Button [button]"));
		Assert.Equal("44 DPS", run.Text(Hero(1) + "/Panel/Dps"));
		Assert.Equal("44", run.Text("Canvas/Hud/Dps Text"));
		Assert.Equal("2,691", run.Text("Canvas/Hud/Exp Text")); // 100 for the ability, 2 for a monster beaten meanwhile
	}

	[Fact]
	public void HeroAtItsEvolutionLevelWithEnoughCandyEvolvesIntoItsNextForm()
	{
		// Leafling from level 1 to 8001 takes the exp of 300 levels; Give Candy pays for both evolutions
		var commands = GameRun.Tutorial.Concat(new[] { HeroesTab, LevelUp(1), "screen", GameRun.SettingsTab, GameRun.DebugItem("Give Candy"),
			GameRun.DebugItem("Skip 100 levels"), GameRun.DebugItem("Skip 100 levels"), GameRun.DebugItem("Skip 100 levels"), HeroesTab, Factor, Factor, Factor, Factor })
			.Concat(Enumerable.Repeat(LevelUp(1), 5))
			.Concat(new[] { "screen", "click Canvas/Battle/Evolution Button", "screen", "click " + GameRun.Dialog + "TwoButtonImageDialog(Clone)/Button Panel/Button", "screen" })
			.Concat(Enumerable.Repeat(LevelUp(1), 3))
			.Concat(new[] { "click Canvas/Battle/Evolution Button", "click " + GameRun.Dialog + "TwoButtonImageDialog(Clone)/Button Panel/Button", "screen" });
		// Four Factor clicks from 1x reach 1000x, so five level-ups take Leafling from Lv. 1 to
		// 5001 and the three later ones to 8001.
		var run = GameRun.Play(commands.ToArray());

		Assert.DoesNotContain("Canvas/Battle/Evolution Button [button]", run.Lines(0));
		Assert.Contains(Hero(1) + "/Panel/Level: Lv. 5001", run.Lines(1));
		Assert.Contains("Canvas/Battle/Evolution Button [button]", run.Lines(1));
		// Evolving asks first in a two-button dialog, whose Button confirms it.
		Assert.Contains(GameRun.Dialog + "TwoButtonImageDialog(Clone)/Text: Do you want to evolve Leafling?", run.Lines(2));
		Assert.Contains(run.Lines(3), line => line.EndsWith("Text: Congratulations! Leafling evolved into Leafrond!"));
		Assert.Contains(Hero(1) + "/Panel/Name: Leafrond", run.Lines(3));
		// After evolving, the Evolution Button is hidden again until the next form is within
		// reach.
		Assert.DoesNotContain("Canvas/Battle/Evolution Button [button]", run.Lines(3));
		Assert.Contains("Congratulations! Leafrond evolved into Leafgrove!", run.Screen);
		Assert.Equal("Leafgrove", run.Text(Hero(1) + "/Panel/Name"));
	}
}
