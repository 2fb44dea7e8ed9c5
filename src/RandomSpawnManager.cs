/*
 * Runs the random treasure spawn. Initialize hooks up the button and starts the timer.
 * SpawnTreasure waits a random delay, then shows the button at a random spot when DPS is above 0,
 * and otherwise starts waiting again. CollectTreasure grants exp, and coins if the coin cooldown
 * has passed, then hides the button and restarts the timer.
 */
using System;
using UnityEngine;
using System.Collections;

public class RandomSpawnManager : Manager
{
	/// <summary>
	/// Minutes between coin rewards, also passed to GetExpGainPerKill to size the exp reward.
	/// </summary>
	const int RANDOM_SPAWN_HC_COOLDOWN_MINS = 10;

	public static void Initialize()
	{
		GameObjectRef.RandomSpawnButton.onClick.AddListener(CollectTreasure);

		StartSpawnTimer();
	}

	private static IEnumerator SpawnTreasure()
	{
		yield return new WaitForSeconds(GetNextSpawnTime());

		if (Game.GetDps() > 0)
		{
			// Min and max anchors share one random point inside the middle 60% of the parent.
			float rX = UnityEngine.Random.Range(0.2f, 0.8f);
			float rY = UnityEngine.Random.Range(0.2f, 0.8f);
			
			GameObjectRef.RandomSpawnButton.gameObject.transform.GetComponent<RectTransform>().anchorMin = new Vector2(rX, rY);
			GameObjectRef.RandomSpawnButton.gameObject.transform.GetComponent<RectTransform>().anchorMax = new Vector2(rX, rY);
			GameObjectRef.RandomSpawnButton.gameObject.SetActive(true);
		}
        else
        {
			// Without DPS no button appears, and the timer starts a new wait.
			StartSpawnTimer();
        }
	}

	private static void CollectTreasure()
	{
		double expReward = GetExpReward();
		int hardCurrencyReward = GetHardCurrencyReward();

        player.numTreasuresFound++;

        Manager.Save();

		float x = GameObjectRef.RandomSpawnButton.gameObject.transform.localPosition.x;
		float y = GameObjectRef.RandomSpawnButton.gameObject.transform.localPosition.y;

		if (hardCurrencyReward > 0)
		{
			// The time is stamped only when coins are given, so the cooldown counts from the last
			// coin reward.
			player.lastRandomSpawnGoldTime = Formulas.GetTime();
			Manager.Save();

			PlayerManager.IncreaseExp(expReward);
			PlayerManager.IncreaseHardCurrency(hardCurrencyReward);

			ScrollingTextManager.InitScrollingText(expReward, hardCurrencyReward, x, y);
		}
		else
		{
			PlayerManager.IncreaseExp(expReward);

			ScrollingTextManager.InitScrollingText(expReward, x, y);
		}

		GameObjectRef.RandomSpawnButton.gameObject.SetActive(false);

		StartSpawnTimer();

        AnalyticsManager.LogTreasureClicked(expReward, hardCurrencyReward);
    }

	private static float GetNextSpawnTime()
	{
		float min = (float)GameDataManager.GetGameTuning().Get("random_spawn_time_min") * 60;
		float max = (float)GameDataManager.GetGameTuning().Get("random_spawn_time_max") * 60;
		// For example, tuning values of 3 and 5 minutes give 180–300 s; a 0.5 bonus turns 240 s
		// into 160 s, rounded up.
		return Mathf.Ceil((UnityEngine.Random.Range(min, max)) / (1 + (float)BonusManager.GetTreasureCooldownReductionBonus()));
	}

	private static double GetExpReward()
	{
		return Math.Ceiling(Formulas.GetExpGainPerKill(RANDOM_SPAWN_HC_COOLDOWN_MINS) * (1 + BonusManager.GetTreasureExpIncreaseBonus()));
    }

    private static int GetHardCurrencyReward()
    {
		// The cooldown is converted to seconds, so 10 minutes becomes 600.
		if (player.lastRandomSpawnGoldTime + RANDOM_SPAWN_HC_COOLDOWN_MINS * 60 > Formulas.GetTime())
		{
			return 0;
		}

		int min = (int)GameDataManager.GetGameTuning().Get("random_spawn_hard_currency_min");
		int max = (int)GameDataManager.GetGameTuning().Get("random_spawn_hard_currency_max");

		// The int overload of Random.Range excludes max, so the +1 makes it inclusive; 1 and 3
		// give 1, 2 or 3.
		return UnityEngine.Random.Range(min, max + 1);
    }

	private static void StartSpawnTimer()
	{
		Game.StartChildCoroutine(SpawnTreasure());
	}
}
