/*
 * Drives the game from Unity's lifecycle. Awake stores the static instance, adds the looping music
 * source, loads game data and the player save, runs migrations and sets the starting visibility of
 * panels and menus. Start initializes the managers in a fixed order, subscribes the game loop to
 * battle, exp, hero level-up and catch events, and hooks taps on the monster image. Every frame,
 * Update advances the battle, toggles the dialog on Escape and commits the save every ten seconds;
 * quitting commits as well. The dps last computed by CalcDps is cached statically, and click
 * damage and GetDps read that cached value.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DeltaDNA;

// The MonoBehaviour the engine calls: it starts and joins the managers, runs the battle,
// answers taps on the monster and the back key, and commits the save.
public class Game : MonoBehaviour
{
	const float COMMIT_INTERVAL_SECONDS = 10f;
	static readonly int[] TAP_MILESTONES = { 10, 100, 1000, 10000, 100000 };

	/// <summary>
	/// Set in Awake; the static coroutine helpers run on it, so they can only be used after Awake.
	/// </summary>
	public static Game instance;
	public static DateTime lastTap = DateTime.Now;
	public static IapManager IapManager;

	/// <summary>
	/// Written only by CalcDps; until CalcDps runs again, GetDps and GetClickDamage use the old
	/// value.
	/// </summary>
	private static double dps;
	private static AudioSource music;
	/// <summary>
	/// Time.time of the next commit, so the first commit happens ten seconds in.
	/// </summary>
	private float nextCommitTime = COMMIT_INTERVAL_SECONDS;

	void Awake()
	{
		instance = this;
		music = gameObject.AddComponent<AudioSource>();
		music.loop = true;

		// Data and the save load first, and migrations update the loaded player before any manager
		// reads it.
		GameDataManager.Initialize();
		PlayerModel.Initialize();
		MigrationManager.RunMigrations(PlayerModel.player);
		Application.logMessageReceived += OnLogMessage;

		// what the scene starts with hidden
		foreach (GameObject hidden in new GameObject[] { GameObjectRef.DialogPanel, GameObjectRef.RandomSpawnButton.gameObject,
			GameObjectRef.AdvanceToBossButton.gameObject, GameObjectRef.BackButton.gameObject, GameObjectRef.EvolutionButton.gameObject,
			GameObjectRef.BossTimerPanel, GameObjectRef.AchievementsCounter })
		{
			hidden.SetActive(false);
		}
		foreach (GameObject menu in new GameObject[] { GameObjectRef.IapMenu, GameObjectRef.BonusesMenu, GameObjectRef.AchievementsMenu, GameObjectRef.SettingsMenu })
		{
			// Menus are collapsed to zero width but stay active, unlike the objects above, which
			// are deactivated.
			menu.transform.localScale = new Vector3(0, 1, 1);
		}
	}

	void Start()
	{
		IconManager.Initialize();
		MenuManager.Initialize();
		AnimationManager.Initialize();
		ZoneManager.Initialize();
		SettingsManager.Initialize();
		BonusManager.Initialize();
		HeroesManager.Initialize();
		AchievementManager.Initialize();
		StoreManager.Initialize();
		BattleManager.Initialize();
		// The first monster is made only once BattleManager is initialized.
		BattleManager.GenerateNewMonster();
		AdsManager.Initialize();
		RandomSpawnManager.Initialize();
		AscensionManager.Initialize();
		AnalyticsManager.Initialize();
		DDNA.Instance.StartSDK();
		// This analytics call comes after the SDK has started.
		AnalyticsManager.OnAnalyticsInitalized();
		TapperManager.Initialize();
		IapManager = new IapManager();
		IapManager.Initialize();

		// Events raised before these subscriptions reach no handler of the game loop.
		IGameLoop gameLoop = new GameLoop(PlayerModel.player);
		BattleManager.LevelDefeat += gameLoop.OnLevelDefeat;
		BattleManager.BossDefeat += gameLoop.OnBossDefeat;
		PlayerManager.ExpGain += gameLoop.OnExpGain;
		HeroesManager.PlayerMonsterLevelUp += gameLoop.OnPlayerMonsterLevelUp;
		PlayerMonsterManager.OnCatchMonster += gameLoop.OnCatchMonster;

		GameObjectRef.MonsterImage.GetComponent<Button>().onClick.AddListener(OnMonsterTap);
		SetMusicMode(BattleManager.IsCurrentMonsterBoss());
		RefreshHud();
	}

	void Update()
	{
		BattleManager.Update(Time.deltaTime);

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			DialogManager.ToggleDialog();
		}

		if (Time.time >= nextCommitTime)
		{
			// The next time comes from the current time, so a long frame triggers one commit, not
			// several catch-up commits.
			nextCommitTime = Time.time + COMMIT_INTERVAL_SECONDS;
			PlayerModel.Commit();
		}
	}

	void FixedUpdate()
	{
		TapperManager.CheckFTUETapper();
	}

	void OnApplicationQuit()
	{
		PlayerModel.Commit();
	}

	private void OnMonsterTap()
	{
		// Taps made while no battle is running do nothing.
		if (BattleManager.isBattleOver)
		{
			return;
		}

		Player player = PlayerModel.player;
		double damage = GetClickDamage();
		// The chance is a percentage: with 5, a Random.value below 0.05 gives a critical tap.
		if (UnityEngine.Random.value * 100 < HeroesManager.criticalTapChance)
		{
			damage *= HeroesManager.criticalTapDamageMultiplier;
		}

		BattleManager.health -= damage;
		player.numTimesTapped++;
		player.totalTapDamage += damage;
		PlayerModel.Save();

		AchievementManager.onTap(player.numTimesTapped, player.totalTapDamage);
		TapperManager.OnTap();
		AnimationManager.PlayHitAnimation();
		lastTap = DateTime.Now;

		// The count rises by one per tap, so each milestone matches exactly once.
		if (Array.IndexOf(TAP_MILESTONES, (int)player.numTimesTapped) >= 0)
		{
			AnalyticsManager.LogTapMilestone((int)player.numTimesTapped);
		}
	}

	private void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Exception)
		{
			AnalyticsManager.LogApplicationError(condition);
		}
	}

	public static Coroutine StartChildCoroutine(IEnumerator routine)
	{
		return instance.StartCoroutine(routine);
	}

	public static void CancelBattleCoroutines()
	{
		// Null when no battle coroutine is running, and then nothing is stopped.
		if (BattleManager.currentCoroutine != null)
		{
			instance.StopCoroutine(BattleManager.currentCoroutine);
		}
	}

	public static void CalcDps()
	{
		dps = HeroesManager.GetDps();
		Hud.updateDpsText(dps);
		Hud.updateClickDamageText(GetClickDamage());
		AchievementManager.OnDpsChanged(dps);
		StoreManager.OnDpsChange();
	}

	public static double GetDps()
	{
		return dps;
	}

	// The tapper hero's damage (at least 1) with the click buffs, plus a share of the dps
	public static double GetClickDamage()
	{
		PlayerMonster tapper = PlayerModel.player.GetPlayerMonsterByGroupId(0);
		// With tapper damage 9, a click buff of 1.5, dps 200 and tapDamageFromDps 2: (1 + 9) * 1.5
		// + 200 * 2 / 100 = 19.
		return (1 + Formulas.GetDps(PlayerModel.player, tapper)) * BuffManager.GetGlobalClickBuffMultiplier()
			+ dps * HeroesManager.tapDamageFromDps / 100;
	}

	public void RefreshHud()
	{
		Player player = PlayerModel.player;
		Hud.updateExpText(player.exp);
		Hud.updateDustText(player.dust, player.dustThisAscension);
		Hud.UpdateHardCurrencyText(player.hardCurrency);
		CalcDps();
	}

	public static void SetMusicMode(bool boss)
	{
		// The clip is swapped every time, but it only starts playing when music is enabled.
		music.clip = Resources.Load<AudioClip>(boss ? "Music/Boss" : "Music/Main");
		if (SettingsManager.isMusicEnabled)
		{
			music.Play();
		}
	}

	public static void OnMusicToggleChange(bool enabled)
	{
		if (enabled)
		{
			music.Play();
		}
		else
		{
			music.Stop();
		}
	}

	public static void Quit()
	{
		Application.Quit();
	}
}
