/*
 * Handles catching monsters. CatchMonster looks up the monster by id and the player's entry for
 * its group. A first catch marks the entry caught, shows its hero item, counts it, raises
 * OnCatchMonster, notifies ZoneManager and shows the caught dialog, optionally scrolling to the
 * hero. A duplicate adds one evolution token, refreshes DPS and hero displays and shows candy
 * feedback. Both paths end by recomputing DPS and saving.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerMonsterManager : Manager
{
	public class CatchMonsterArgs : EventArgs 
	{
        public PlayerMonster playerMonster { get; set; }
	}

	public static event EventHandler<CatchMonsterArgs> OnCatchMonster;

	public enum CatchReason
	{
		GameLoop,
		Egg,
		Admin,
		LevelUp
	}

	public static void CatchMonster(int monsterId, CatchReason reason, bool showCandyPopup = false, bool delayPopup = true, bool scrollToHeroListItem = false)
	{
		Monster caughtMonster = GameDataManager.GetMonsters().Get(monsterId);

		PlayerMonster pm = player.GetPlayerMonsterByGroupId(caughtMonster.groupId);

		// First catch
		if (!pm.caught)
		{			
			pm.MarkCaught();
			HeroesManager.SetPlayerHeroItemActive(pm);

			player.numMonstersCaught++;

			// Raised with a null sender after the caught flag and the count are updated, so
			// handlers scanning the list already see this monster as caught.
			OnCatchMonster(null, new CatchMonsterArgs { playerMonster = pm });

			ZoneManager.onHeroUnlock(caughtMonster);

			if (delayPopup)
			{
				// The delay is the monster_death_delay tuning value, in seconds.
				Game.StartChildCoroutine(ShowMonsterCaughtDialogDelayed(pm.GetMonster()));
			}
			else
			{
				ShowMonsterCaughtDialog(pm.GetMonster());
			}

			if (scrollToHeroListItem)
			{
				Game.StartChildCoroutine(MenuManager.ScrollToNthHero(pm.groupId));
			}

            AnalyticsManager.LogMonsterCaught(monsterId, reason, true);
        }
		// Dupes
		else
		{
			// Each duplicate becomes one evolution token.
			pm.evolutionTokens++;

			Game.CalcDps();
			HeroesManager.UpdateHeroDpsDisplay(caughtMonster.groupId);
			HeroesManager.CheckHeroEvolveState();

			if (showCandyPopup)
			{
				DialogManager.ShowOneButtonCandyImageDialog(Strings.GetReceivedEvoCurrencyText(1, pm.GetMonster()), pm.GetMonster().internalName, null);
			}
			else
			{
				ScrollingText st = new ScrollingText();
				st.SetColor(GameConstants.color_candy_green);
				// Places the "+1 Candy" text 140 units below its default position.
				st.SetLocation(st.GetX(), st.GetY() - 140f);
				st.SetText("+1 Candy");
			}

            AnalyticsManager.LogMonsterCaught(monsterId, reason, false);
		}

		// Runs on both paths, so the duplicate path recomputes DPS twice.
		Game.CalcDps();
		Manager.Save();
	}

	private static IEnumerator ShowMonsterCaughtDialogDelayed(Monster monster)
	{
		yield return new WaitForSeconds((float)GameDataManager.GetGameTuning().Get("monster_death_delay"));

		ShowMonsterCaughtDialog(monster);
	}

	public static void ShowMonsterCaughtDialog(Monster monster)
	{
		DialogManager.ShowOneButtonImageDialog(Strings.GetCatchText(monster.name), monster.internalName, null);
	}

	public static bool IsMonsterUnlocked(Monster monster)
	{
		PlayerMonster pm = player.GetPlayerMonsterByGroupId(monster.groupId);

		// For example, a monster of form 2 and a player entry at form 1 gives false.
		return monster.evolutionForm <= pm.evolutionForm;
	}
}
