/*
 * Checks menus through separate GameRun plays: a tab's list showing while the others hide, back
 * closing dialogs before it asks to quit, and boss music following the fight and the Music toggle.
 * Two tests split the output at each "== screen" marker, so part 0 is what comes before the first
 * screen.
 */
namespace PokeClicker.Tests;

public class MenuTests
{
	const string BonusRow = "Canvas/Menus/Bonuses Menu/Bonus List/BonusItem(Clone)[0]/Panel/Name: Hero Power";

	[Fact]
	public void ATabShowsItsListAndHidesTheOthers()
	{
		var run = GameRun.Play("screen", "click Canvas/Menu Buttons/Bonuses Menu Button", "screen");
		string before = string.Join('\n', run.Lines(0));

		Assert.DoesNotContain(BonusRow, before);
		Assert.Contains(GameRun.Heroes, before);
		Assert.True(run.Shows(BonusRow));
		Assert.DoesNotContain(GameRun.Heroes, run.Screen);
	}

	[Fact]
	public void BackClosesTheTopDialogThenAsksToQuit()
	{
		string folder = GameRun.NewDataFolder(), quit = $"click {GameRun.Dialog}TwoButtonDialog(Clone)/Button Panel/";
		var run = GameRun.PlayIn(folder, GameRun.SettingsTab, $"click {GameRun.Settings}/Stats", $"click {GameRun.Settings}/How To Play",
			"back", "screen", "back", "back", "screen", quit + "Cancel Button", "screen", "back", quit + "Button", "screen");
		string[] screens = run.Output.Split("== screen");

		// a new dialog goes behind the open ones: the first opened is on top
		Assert.Contains("HelpDialog(Clone)", screens[1]);
		Assert.DoesNotContain("StatsDialog(Clone)", screens[1]);
		Assert.Contains("TwoButtonDialog(Clone)/Text: Are you sure you want to quit?", screens[2]);
		Assert.DoesNotContain(GameRun.Dialog, screens[3]);
		// The last screen command, after quit is confirmed, adds no part, so three screens give
		// four parts; the save file still exists after quitting.
		Assert.Equal(4, screens.Length);
		Assert.True(File.Exists(Path.Combine(folder, "info.dat")));
	}

	[Fact]
	public void BossMusicPlaysDuringABossAndTheToggleStopsIt()
	{
		string music = $"click {GameRun.Settings}/Music";
		var run = GameRun.Play(GameRun.Tutorial.Concat(new[] { GameRun.SettingsTab, GameRun.DebugItem("Skip to boss"),
			"click Canvas/Battle/Advance To Boss Button", "screen", music, "screen", music, "screen", "click Canvas/Battle/Back Button", "wait 1", "screen" }).ToArray());
		string[] screens = run.Output.Split("== screen");

		Assert.Contains("Game [audio: Boss]", screens[1]);
		// screens[2] follows one Music click and has no audio at all; the second click brings boss
		// music back, and leaving the fight then gives Main music.
		Assert.DoesNotContain("[audio:", screens[2]);
		Assert.Contains("Game [audio: Boss]", screens[3]);
		Assert.True(run.Shows("Game [audio: Main]"));
	}
}
