/*
 * Plays a new game and checks its opening state: the tutorial boss and its health, the hero list
 * with locked heroes shown as ???, no achievements, 1 click damage, and a new player created
 * without any exception.
 */
namespace PokeClicker.Tests;

public class StartTests
{
	[Fact]
	public void NewGameStartsAtTheTutorialBossWithEveryList()
	{
		// commands with missing or wrong arguments are reported and the host goes on
		var run = GameRun.Play("wait", "tap x", "type word", "screen");

		Assert.Equal("Leafling", run.Text("Canvas/Battle/Name Text"));
		Assert.Equal("36 HP", run.Text("Canvas/Battle/Health Text"));
		Assert.Equal("Tapper", run.Text(GameRun.Heroes + "[0]/Panel/Name"));
		Assert.Equal("???", run.Text(GameRun.Heroes + "[6]/Panel/Name"));
		Assert.Equal("Achievements (0/45)", run.Text("Canvas/Hud/Achievement Count Text"));
		Assert.Equal("1", run.Text("Canvas/Hud/Click Damage Text"));
		Assert.Contains("Creating new player", run.Errors);
		Assert.DoesNotContain("Exception", run.Errors);
		Assert.Contains("unknown command or arguments: type word", run.Output);
	}
}
