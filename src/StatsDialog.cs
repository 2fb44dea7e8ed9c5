/*
 * Fills the statistics dialog with the player's values in one multi-line text, built from player
 * fields and live totals from the game and managers, and turns second counts since the last
 * ascension and since creation into readable durations.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsDialog : Dialog {

	public StatsDialog(Player player) {
  	SetComponents(player);
  }

  public override GameObject Instantiate() {
  	return Object.Instantiate(GameObjectRef.StatsDialog) as GameObject;
  }

  public void SetComponents(Player player) {
  	// One timestamp is taken so both durations measure against the same moment.
  	int now = Formulas.GetTime();

  	// All values share one Text, one per line with empty lines between groups, so the order of
  	// these appends decides where each value appears.
  	string value = Formulas.FormatValue(player.exp) + "\n";
  	value        += Formulas.FormatValue(player.totalExpGained) + "\n";
  	value        += Formulas.FormatValue(player.dust) + "\n";
  	value        += Formulas.FormatValue(player.totalDustGained) + "\n";
  	value        += "\n";
  	value        += Formulas.FormatValue(Game.GetDps()) + "\n";
  	value        += Formulas.FormatValue(Game.GetClickDamage()) + "\n";
  	value        += Formulas.FormatValue(player.numTimesTapped) + "\n";
  	value        += Formulas.FormatValue(player.totalTapDamage) + "\n";
    value        += "\n";
  	value        += Formulas.FormatValue(player.highestLevelDefeated) + "\n";
  	value        += Formulas.FormatValue(player.numMonstersDefeated) + "\n";
  	value        += Formulas.FormatValue(player.numBossesDefeated) + "\n";
  	value        += Formulas.FormatValue(player.numTreasuresFound) + "\n";
  	value        += "\n";
  	value        += Formulas.FormatValue(HeroesManager.GetTotalHeroLevel()) + "\n";
  	value        += Formulas.FormatValue(HeroesManager.GetTotalAbilityLevel()) + "\n";
  	value        += Formulas.FormatValue(BonusManager.GetTotalItemLevel()) + "\n";
  	value        += Formulas.FormatValue(player.numMonstersEvolved) + "\n";
  	value        += Formulas.FormatValue(player.numMonstersLeveledUp) + "\n";
  	value        += Formulas.FormatValue(player.numUpgradesPurchased) + "\n";
  	value        += "\n";
  	value        += Formulas.FormatValue(player.numTimesAscended) + "\n";
  	// Both durations are differences of Formulas.GetTime values, which FormatTime treats as
  	// seconds.
  	value        += FormatTime(now - player.lastAscensionTime) + "\n";
  	value        += "\n";
  	value        += FormatTime(now - player.timeCreated) + "\n";

  	dialog.transform.Find("Values").GetComponent<Text>().text = value;

  	dialog.transform.Find("Button Panel/Button").GetComponent<Button>().onClick.AddListener(CloseDialog);
  }

  /// <summary>
  /// Shows the two largest units, truncated: 90061 gives "1 days, 1 hours", 3725 gives "1 hours, 2
  /// minutes", 125 gives "2 minutes". Negative input falls to the seconds case.
  /// </summary>
  private string FormatTime(int time) {
  	if(time >= 86400) {
  		int remainder = time % (86400);
  		return (time/86400) + " days, " + (remainder/3600) + " hours";
  	}
  	else if(time >= 3600) {
  		int remainder = time % (3600);
  		return (time/3600) + " hours, " + (remainder/60) + " minutes";
  	}
  	else if(time >= 60) {
  		return (time/60) + " minutes";
  	}else{
  		return time + " seconds";
  	}
  }
}
