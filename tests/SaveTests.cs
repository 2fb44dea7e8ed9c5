/*
 * Checks that a folder's save carries progress into the next start, that the further-advanced of a
 * save and its backup is loaded, and that a truncated save gives way to a new player.
 */
namespace PokeClicker.Tests;

public class SaveTests
{
	[Fact]
	public void ProgressIsKeptAcrossARestart()
	{
		string folder = GameRun.NewDataFolder();
		GameRun.PlayIn(folder, GameRun.Tutorial);
		var run = GameRun.PlayIn(folder, "screen");

		Assert.Equal("Level 1", run.Text("Canvas/Hud/Level Text"));
		Assert.Equal("25", run.Text("Canvas/Hud/Exp Text"));
		Assert.DoesNotContain("Creating new player", run.Errors);
	}

	[Fact]
	public void TheBestSaveFoundWinsAndACorruptOneIsIgnored()
	{
		string ahead = GameRun.NewDataFolder(), behind = GameRun.NewDataFolder(), corrupt = GameRun.NewDataFolder();
		GameRun.PlayIn(ahead, GameRun.Tutorial);
		GameRun.PlayIn(behind);
		// The tutorial save becomes the backup beside a fresh save; loading shows Level 1, so the
		// backup was chosen.
		File.Copy(Path.Combine(ahead, "info.dat"), Path.Combine(behind, "info.dat.old"));
		// Keeping only the first 100 bytes leaves a file the game cannot load.
		File.WriteAllBytes(Path.Combine(corrupt, "info.dat"), File.ReadAllBytes(Path.Combine(ahead, "info.dat"))[..100]);

		Assert.Equal("Level 1", GameRun.PlayIn(behind, "screen").Text("Canvas/Hud/Level Text"));
		var run = GameRun.PlayIn(corrupt, "screen");
		Assert.Contains("Creating new player", run.Errors);
		Assert.Equal("36 HP", run.Text("Canvas/Battle/Health Text"));
	}
}
