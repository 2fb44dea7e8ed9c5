/*
 * Plays scripted games through GameRun and checks the battle: monster health, exp and level
 * progress, the tapper hint, and boss fights with their timer, catch and retreat. Each test starts
 * a new game process on a fresh data folder. Lines(n) reads the n-th "screen" dump, while Text and
 * Shows read only the last one. Most scripts begin with GameRun.Tutorial, which beats the level-0
 * boss, and then use Settings debug items to jump ahead.
 */
namespace PokeClicker.Tests;

public class BattleTests
{
	/// <summary>
	/// Buys a level for the hero at index 1 of the heroes list, the one the tutorial catch unlocks,
	/// so the battle starts getting DPS.
	/// </summary>
	const string Leafling = "click " + GameRun.Heroes + "[1]/Level Up Button Panel/Level Up Button";
	/// <summary>
	/// The tapper hint as it appears in a screen dump, laid over the monster image.
	/// </summary>
	const string Hint = "Canvas/Battle/Monster Image/TapperItem(Clone) [image: tapper]";
	const string Advance = "click Canvas/Battle/Advance To Boss Button";
	const string AdvanceShown = "Canvas/Battle/Advance To Boss Button [button]";
	/// <summary>
	/// These debug items are clicked only after GameRun.SettingsTab has opened the Settings tab.
	/// </summary>
	static readonly string SkipToBoss = GameRun.DebugItem("Skip to boss");
	static readonly string InstaKill = GameRun.DebugItem("Insta Kill");

	[Fact]
	public void HeroDpsDefeatsMonstersForExpAndAdvancesTheLevel()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { "wait 5", "screen", Leafling, "wait 25", "screen", "wait 35", "screen" }).ToArray());

		Assert.Contains("Canvas/Battle/Health Text: 10 HP", run.Lines(0)); // no hero, no DPS: the monster waits
		Assert.Contains("Canvas/Hud/Monster Num Text: (5/10)", run.Lines(1));
		// 15 exp remain after the tutorial's 25 pays 10 for the hero level; 4 monsters beaten at 2
		// exp each make 15 + 8 = 23.
		Assert.Contains("Canvas/Hud/Exp Text: 23", run.Lines(1));
		Assert.Equal("Level 2", run.Text("Canvas/Hud/Level Text"));
		Assert.Equal("(1/10)", run.Text("Canvas/Hud/Monster Num Text"));
		// 15 + 10 monsters of level 1 at 2 exp each = 35.
		Assert.Equal("35", run.Text("Canvas/Hud/Exp Text"));
	}

	[Fact]
	public void TapsDamageTheMonsterAndChaseTheTapperHintAway()
	{
		// 31 HP after 5 taps and 26 after 10: each tap takes 1 HP here.
		var run = GameRun.Play("tap 5", "screen", "@sleep 7", "wait 0.1", "screen", "tap 5", "screen");

		Assert.Contains("Canvas/Battle/Health Text: 31 HP", run.Lines(0));
		Assert.DoesNotContain(Hint, run.Lines(0));
		Assert.Contains(Hint, run.Lines(1)); // over 3 s of real time without a tap (the host may take up to 4 s to start), before the fast hint at 8 s
		Assert.False(run.Shows(Hint));
		Assert.Equal("26 HP", run.Text("Canvas/Battle/Health Text"));
		// Ten taps in all reach the tap milestone, which is logged as an analytics event on
		// standard error.
		Assert.Contains("DDNA event timesTappedMilestone {\"userLevel\":0,\"numTimesAscended\":0.0,\"timesTapped\":10}", run.Errors);
		Assert.Contains("\"achievementName\":\"TAP_X_TIMES\"", run.Errors);
	}

	[Fact]
	public void BossBeatenInTimeIsCaughtAndTheGameGoesOn()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { GameRun.SettingsTab, SkipToBoss, "screen", Advance, "screen", InstaKill, "wait 1", "screen" }).ToArray());

		// Skip to boss lands on level 4, the level before the boss, where the Advance To Boss
		// button shows.
		Assert.Contains("Canvas/Hud/Level Text: Level 4", run.Lines(0));
		Assert.Contains(AdvanceShown, run.Lines(0));
		Assert.Contains("Canvas/Hud/Level Text: Level 5", run.Lines(1));
		Assert.Contains("Canvas/Battle/Boss Timer Panel/Boss Timer Text: 29.9 sec", run.Lines(1));
		Assert.Contains("Canvas/Battle/Back Button [button]", run.Lines(1));
		Assert.Contains("Game [audio: Boss]", run.Lines(1));
		Assert.Equal("Level 6", run.Text("Canvas/Hud/Level Text"));
		Assert.True(run.Shows("Game [audio: Main]"));
		Assert.Equal("185", run.Text("Canvas/Hud/Exp Text")); // 165 + 20 for the boss
		Assert.Equal(2, run.Errors.Split("\"catchReason\":\"GameLoop\"").Length - 1); // the tutorial boss and this one
	}

	[Fact]
	public void BossTimerRunningOutOrTheBackButtonReturnsToThePreviousLevel()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { GameRun.SettingsTab, SkipToBoss, Advance, "click Canvas/Battle/Back Button", "wait 1", "screen", Advance, "wait 29", "screen", "wait 2", "screen" }).ToArray());

		Assert.Contains("Canvas/Hud/Level Text: Level 4", run.Lines(0));
		Assert.Contains(AdvanceShown, run.Lines(0));
		// The boss is still up after 29 s of game time and gone after 31, leaving level 4 as the
		// Back Button did.
		Assert.Contains("Canvas/Hud/Level Text: Level 5", run.Lines(1));
		Assert.Equal("Level 4", run.Text("Canvas/Hud/Level Text"));
		Assert.True(run.Shows(AdvanceShown));
		Assert.True(run.Shows("Game [audio: Main]"));
		Assert.Null(run.Text("Canvas/Battle/Boss Timer Panel/Boss Timer Text"));
	}

	[Fact]
	public void BossComesEveryFifthLevelWithFiveTimesTheHealth()
	{
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { GameRun.SettingsTab, SkipToBoss, Advance, InstaKill, "wait 1", SkipToBoss, "screen", Advance, "screen" }).ToArray());

		// After the level-5 boss, Skip to boss lands on 9, just before the next boss at 10.
		Assert.Contains("Canvas/Hud/Level Text: Level 9", run.Lines(0));
		Assert.Contains("Canvas/Battle/Health Text: 148 HP", run.Lines(0));
		Assert.Equal("Level 10", run.Text("Canvas/Hud/Level Text"));
		Assert.Equal("1,034 HP", run.Text("Canvas/Battle/Health Text"));
	}
}
