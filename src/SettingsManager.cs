/*
 * Builds the settings screen and keeps its on/off flags. Initialize finds each toggle button and
 * its "Toggle" label under GameObjectRef.SettingsList, wires the click handlers, loads the flags
 * from PlayerPrefs and paints the labels. Each toggle handler flips its public static flag,
 * repaints the label, writes 1 or 0 back to PlayerPrefs and saves, and most also report the change
 * to AnalyticsManager. The label fields are set by Initialize, so it must run before any toggle or
 * Update method. Redeeming a code runs as a coroutine that posts the typed code as JSON and hands
 * the returned drop table to DropTableManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SettingsManager : Manager
{
	/// <summary>
	/// Label text for a toggle, paired with green for ON and red for OFF.
	/// </summary>
	public const string ON = "ON";
	public const string OFF = "OFF";

	/// <summary>
	/// PlayerPrefs keys, each holding 1 for enabled and 0 for disabled.
	/// </summary>
	public const string MUSIC = "music";
	public const string SOUND = "sound";
	public const string NOTIFICATIONS = "notifications";
	public const string PRELOAD_ADS = "preload_ads";
	public const string FORCE_E_NOTATION = "force_e_notation";
	public const string DEBUG = "debug";
	
	/// <summary>
	/// Current flag values, loaded in Initialize and flipped by the matching Toggle method.
	/// </summary>
	public static bool isMusicEnabled;
	public static bool isSoundEnabled;
	public static bool isNotificationsEnabled;
	public static bool isPreloadAdsEnabled;
	public static bool isForceENotationEnabled;
	public static bool isDebugEnabled;

	public static Color green = new Color32(50, 255, 50, 255);
	public static Color red = new Color32(255, 50, 50, 255);

	/// <summary>
	/// Labels under each button's "Toggle" child; they are null until Initialize runs, so calling
	/// an Update method earlier throws.
	/// </summary>
	private static Text musicText;
	private static Text soundText;
	private static Text notificationsText;
	private static Text preloadAdsText;
	private static Text forceENotationText;
	private static Text debugText;

	/// <summary>
	/// The redeem coroutine reads the code from this field and clears it after a successful redeem.
	/// </summary>
	public static InputField code;

	/// <summary>
	/// Find paths are relative to SettingsList, so a renamed child makes Find return null and the
	/// chained GetComponent throws.
	/// </summary>
	public static void Initialize()
	{
		Button musicToggle = GameObjectRef.SettingsList.transform.Find("Music").GetComponent<Button>();
		Button soundToggle = GameObjectRef.SettingsList.transform.Find("Sound").GetComponent<Button>();
		Button notificationsToggle = GameObjectRef.SettingsList.transform.Find("Notifications").GetComponent<Button>();
		Button preloadAdsToggle = GameObjectRef.SettingsList.transform.Find("Preload Ads").GetComponent<Button>();
		Button forceENotationToggle = GameObjectRef.SettingsList.transform.Find("Force E Notation").GetComponent<Button>();
		Button debugToggle = GameObjectRef.SettingsList.transform.Find("Debug").GetComponent<Button>();
		Button redeemCode =  GameObjectRef.SettingsList.transform.Find("Redeem Code/Button").GetComponent<Button>();
		code = GameObjectRef.SettingsList.transform.Find("Redeem Code/Code").GetComponent<InputField>();

		musicText = musicToggle.transform.Find("Toggle").GetComponent<Text>();
		soundText = soundToggle.transform.Find("Toggle").GetComponent<Text>();
		notificationsText = notificationsToggle.transform.Find("Toggle").GetComponent<Text>();
		preloadAdsText = preloadAdsToggle.transform.Find("Toggle").GetComponent<Text>();
		forceENotationText = forceENotationToggle.transform.Find("Toggle").GetComponent<Text>();
		debugText = debugToggle.transform.Find("Toggle").GetComponent<Text>();

		musicToggle.onClick.AddListener(ToggleMusic);
		soundToggle.onClick.AddListener(ToggleSound);
		notificationsToggle.onClick.AddListener(ToggleNotifications);
		preloadAdsToggle.onClick.AddListener(TogglePreloadAds);
		forceENotationToggle.onClick.AddListener(ToggleForceENotation);
		debugToggle.onClick.AddListener(ToggleDebug);
		redeemCode.onClick.AddListener(StartRedeemCode);

		// When a key is missing, music, sound and notifications default to enabled and the other
		// three to disabled; any stored value other than 1 counts as disabled.
		isMusicEnabled = PlayerPrefs.GetInt(MUSIC, 1) == 1;
		isSoundEnabled = PlayerPrefs.GetInt(SOUND, 1) == 1;
		isNotificationsEnabled = PlayerPrefs.GetInt(NOTIFICATIONS, 1) == 1;
		isPreloadAdsEnabled = PlayerPrefs.GetInt(PRELOAD_ADS, 0) == 1;
		isForceENotationEnabled = PlayerPrefs.GetInt(FORCE_E_NOTATION, 0) == 1;
		isDebugEnabled = PlayerPrefs.GetInt(DEBUG, 0) == 1;

		// Painting runs after loading so the labels show the stored state rather than the scene's
		// defaults.
		UpdateMusicToggleText();
		UpdateSoundToggleText();
		UpdateNotificationsToggleText();
		UpdatePreloadAdsToggleText();
		UpdateForceENotationToggleText();
		UpdateDebugToggleText();

		GameObjectRef.SettingsList.transform.Find("Stats").GetComponent<Button>().onClick.AddListener(DialogManager.ShowStatsDialog);
		GameObjectRef.SettingsList.transform.Find("How To Play").GetComponent<Button>().onClick.AddListener(DialogManager.ShowHelpDialog);
		
		GameObjectRef.SettingsList.transform.Find("Backup").GetComponent<Button>().onClick.AddListener(null);
		GameObjectRef.SettingsList.transform.Find("Restore").GetComponent<Button>().onClick.AddListener(null);
		GameObjectRef.SettingsList.transform.Find("Contact Support").GetComponent<Button>().onClick.AddListener(OpenEmailApp);

		// Debug entries are added only in the editor or in development builds; the created
		// SettingsItem objects are not stored here.
		if (Application.isEditor || Debug.isDebugBuild)
		{
			new SettingsItem("Give Candy", GiveCandy);
			new SettingsItem("Insta Kill", InstaKill);
			new SettingsItem("Skip to boss", SkipToBoss);
			new SettingsItem("Give all monsters", CatchAllMonsters);
			// The lambda fixes the argument at 2 hours so FastForward fits a parameterless
			// callback.
			new SettingsItem("Fast forward 2 hrs",delegate {FastForward(2);});
			new SettingsItem("Throw Exception Now", ThrowExceptionNow);
			new SettingsItem("Skip 100 levels", IncreaseLevelBy100);
		}
	}

	/// <summary>
	/// Every toggle follows the same order: flip, repaint, persist, notify. PlayerPrefs.Save writes
	/// immediately instead of waiting for the application to quit.
	/// </summary>
	private static void ToggleMusic()
	{
		isMusicEnabled = !isMusicEnabled;
		UpdateMusicToggleText();
		PlayerPrefs.SetInt(MUSIC, isMusicEnabled ? 1 : 0);
		PlayerPrefs.Save();
		Game.OnMusicToggleChange(isMusicEnabled);
		AnalyticsManager.LogMusicSettingChange(isMusicEnabled);
	}

	private static void ToggleSound()
	{
		isSoundEnabled = !isSoundEnabled;
		UpdateSoundToggleText();
		PlayerPrefs.SetInt(SOUND, isSoundEnabled ? 1 : 0);
		PlayerPrefs.Save();
		AnalyticsManager.LogSoundSettingChange(isSoundEnabled);
	}

	private static void ToggleNotifications()
	{
		isNotificationsEnabled = !isNotificationsEnabled;
		UpdateNotificationsToggleText();
		// Turning notifications off also cancels the ad bonus notification; turning them on
		// schedules nothing here.
		if (!isNotificationsEnabled)
		{
			LocalNotificationUnified.cancelAdBonusNotification();
		}

		PlayerPrefs.SetInt(NOTIFICATIONS, isNotificationsEnabled ? 1 : 0);
		PlayerPrefs.Save();
		AnalyticsManager.LogNotificationSettingChange(isNotificationsEnabled);
	}

	private static void TogglePreloadAds()
	{
		isPreloadAdsEnabled = !isPreloadAdsEnabled;
		UpdatePreloadAdsToggleText();
		PlayerPrefs.SetInt(PRELOAD_ADS, isPreloadAdsEnabled ? 1 : 0);
		PlayerPrefs.Save();
		AnalyticsManager.LogPreloadAdsSettingChange(isPreloadAdsEnabled);
	}

	private static void ToggleForceENotation()
	{
		isForceENotationEnabled = !isForceENotationEnabled;
		UpdateForceENotationToggleText();
		PlayerPrefs.SetInt(FORCE_E_NOTATION, isForceENotationEnabled ? 1 : 0);
		PlayerPrefs.Save();
		AnalyticsManager.LogENotationSettingChange(isForceENotationEnabled);
	}

	/// <summary>
	/// Unlike the other toggles, this change is not sent to analytics.
	/// </summary>
	private static void ToggleDebug()
	{
		isDebugEnabled = !isDebugEnabled;
		UpdateDebugToggleText();
		PlayerPrefs.SetInt(DEBUG, isDebugEnabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Each Update...ToggleText method shows ON in green or OFF in red on its label, to match the
	/// current flag.
	/// </summary>
	private static void UpdateMusicToggleText()
	{
		if (isMusicEnabled)
		{
			musicText.text = ON;
			musicText.color = green;
		}
		else
		{
			musicText.text = OFF;
			musicText.color = red;
		}
	}

	private static void UpdateSoundToggleText()
	{
		if (isSoundEnabled)
		{
			soundText.text = ON;
			soundText.color = green;
		}
		else
		{
			soundText.text = OFF;
			soundText.color = red;
		}
	}

	private static void UpdateNotificationsToggleText()
	{
		if (isNotificationsEnabled)
		{
			notificationsText.text = ON;
			notificationsText.color = green;
		}
		else
		{
			notificationsText.text = OFF;
			notificationsText.color = red;
		}
	}

	private static void UpdatePreloadAdsToggleText()
	{
		if (isPreloadAdsEnabled)
		{
			preloadAdsText.text = ON;
			preloadAdsText.color = green;
		}
		else
		{
			preloadAdsText.text = OFF;
			preloadAdsText.color = red;
		}
	}

	private static void UpdateForceENotationToggleText()
	{
		if (isForceENotationEnabled)
		{
			forceENotationText.text = ON;
			forceENotationText.color = green;
		}
		else
		{
			forceENotationText.text = OFF;
			forceENotationText.color = red;
		}
	}

	private static void UpdateDebugToggleText()
	{
		if (isDebugEnabled)
		{
			debugText.text = ON;
			debugText.color = green;
		}
		else
		{
			debugText.text = OFF;
			debugText.color = red;
		}
	}

	private static void OpenEmailApp()
	{
		Application.OpenURL("mailto:" + GameConstants.SUPPORT_EMAIL);
	}

	#region Debug Functions
	private static void GiveCandy()
	{
        // Adds 100 evolution tokens to the player monster with group id 1 and saves. DPS is then
        // recalculated and the hero DPS display for 1 is refreshed, so the new value shows.
        PlayerMonster playerMonster = PlayerManager.GetPlayerMonsterByGroupId(1);
        playerMonster.evolutionTokens += 100;
        Save();
        Game.CalcDps();
		HeroesManager.UpdateHeroDpsDisplay(1);
	}

	private static void InstaKill()
	{
		BattleManager.DefeatMonster();
	}

	private static void SkipToBoss()
	{
		// Zero health bails out before any defeat handling runs.
		if (BattleManager.health == 0)
			return;
		
		// At level 0, a boss defeat and its follow-up action are run before the boss-level check.
		if (player.level == 0)
		{
			BattleManager.HandleBossDefeat();
			BattleManager.HandleBossDefeatAction();
		}

		if(Formulas.IsBossLevel(player.level))
			return;

		// Ordinary monsters are defeated one by one, and the loop ends only once the defeat
		// handling activates AdvanceToBossButton.
		while (!GameObjectRef.AdvanceToBossButton.gameObject.activeSelf)  
		{
			BattleManager.HandleMonsterDefeat();
			BattleManager.HandleMonsterDefeatAction();
		}

	}

	private static void IncreaseLevelBy100()
	{
		// The loop below stops when player.level reaches this start plus 100; for example, a start
		// of 37 ends at 137.
		int endLevel = player.level;

		if(BattleManager.health == 0)
			return;
		
		if (player.level == 0)
		{
			BattleManager.HandleBossDefeat();
			BattleManager.HandleBossDefeatAction();
		}

		while (player.level < endLevel + 100)
		{
			// Each pass first advances to the boss level if the button is up. It then defeats a
			// boss on boss levels and an ordinary monster otherwise.
			if (GameObjectRef.AdvanceToBossButton.gameObject.activeSelf)  
				BattleManager.AdvanceToBossLevel();

			if (Formulas.IsBossLevel(player.level))
			{
				BattleManager.HandleBossDefeat();
				BattleManager.HandleBossDefeatAction();
			}
			else
			{
				BattleManager.HandleMonsterDefeat();
				BattleManager.HandleMonsterDefeatAction();
			}
		}

	}

	private static void CatchAllMonsters()
	{
		// Group ids run from 1 to GetNumMonsterGroups inclusive. For each group not yet caught,
		// its evolution form 1 monster is caught with reason Admin.
		for (var i = 1; i <= GameDataManager.GetNumMonsterGroups(); i++)
		{
			var playerMonster = PlayerManager.GetPlayerMonsterByGroupId(i);
			if (!playerMonster.caught)
			{	
				var monster = GameDataManager.GetMonsterByGroupIdEvolutionForm(i, 1);
				PlayerMonsterManager.CatchMonster(monster.id, PlayerMonsterManager.CatchReason.Admin, false, true, false);
			}
		}
	}

	private static void FastForward(int hours)
	{
		// Hours are turned into seconds before GetExpGain, so 2 hours gives 2 * 60 * 60 = 7200.
		var expGain = Formulas.GetExpGain(hours * 60 * 60);
		PlayerManager.IncreaseExp(expGain, false);
	}
	#endregion

	#region Redeem Code Functions
	public static void StartRedeemCode() 
	{
		// The request runs as a coroutine through Game so it can yield across frames while waiting
		// on the network.
		Game.StartChildCoroutine(RedeemCode());
	}

	public static IEnumerator RedeemCode() 
	{
		string codeValue = code.text;

		// Codes shorter than 6 characters are rejected locally with a validation dialog, and no
		// request is sent.
		if (codeValue.Length < 6)
		{
			DialogManager.ShowOneButtonDialog(
				GameDataManager.getMessage("settings", "redeem_code", "title_error"),
				GameDataManager.getMessage("settings", "redeem_code", "failed_validation")
			);
			
			yield break;
		}

		// Backslashes are escaped before quotes so the backslashes added for quotes are not
		// doubled again; for example, a"b becomes a\"b inside the JSON string.
		string requestJson = "{ \"code\": \"" + codeValue.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
		byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes (requestJson);
		// The base address comes from game tuning and the fixed path is appended by plain
		// concatenation, so the tuned value must end where that path can follow.
		var link = (string) GameDataManager.GetGameTuning().Get("redeem_code_resource");

		// The using declaration disposes the request when the coroutine finishes, including on
		// each yield break.
		using var www = new UnityWebRequest(link + "pocket_catcher/redeem_code_resource/create/?_format=json", "POST");
		www.uploadHandler = new UploadHandlerRaw(bodyRaw);
        www.downloadHandler = new DownloadHandlerBuffer();
        www.SetRequestHeader("Content-Type", "application/json");
        
		// Yields until the request completes; network errors and HTTP errors both show the network
		// error dialog.
		yield return www.Send();
		if(www.isNetworkError || www.isHttpError)
		{
			DialogManager.ShowOneButtonDialog(
				GameDataManager.getMessage("settings", "redeem_code", "title_error"),
				GameDataManager.getMessage("settings", "redeem_code", "network_error")
			);
			
			yield break;
		}

		// A parse failure or an exception from the drop table shows the same network error dialog
		// as a failed request.
		try {
			
			var web_response = JsonUtility.FromJson<RedeemCodeWebResponse>(www.downloadHandler.text);

			// A parsed response that reports an error is logged and shown to the player as not
			// found.
			if(web_response.isError())
			{
				Log.Info(web_response.message);
				DialogManager.ShowOneButtonDialog(
					GameDataManager.getMessage("settings", "redeem_code", "title_error"),
					GameDataManager.getMessage("settings", "redeem_code", "not_found")
				);

				yield break;
			}

			// The field is cleared only after the drop table runs without throwing, so a failure
			// leaves the code in place for another try.
			var dropTable = new DropTableManager(web_response.dropTable);
			dropTable.run(1);

			code.text = string.Empty;
		} 
		catch (Exception e)
		{
			Log.Info(e.Message);
			DialogManager.ShowOneButtonDialog(
				GameDataManager.getMessage("settings", "redeem_code", "title_error"),
				GameDataManager.getMessage("settings", "redeem_code", "network_error")
			);
			yield break;
		}

	}
	#endregion

	public static void ThrowExceptionNow()
	{
		throw new Exception("Manual exception thrown.");
	}

	/// <summary>
	/// Encodes five flags as letter-digit pairs in the fixed order M, S, N, P, F, leaving out the
	/// debug flag. For example, music on and everything else off gives M1S0N0P0F0.
	/// </summary>
	public static string GetSettingsString()
	{
		string s = string.Empty;

		if (isMusicEnabled)
			s += "M1";
		else
			s += "M0";

		if (isSoundEnabled)
			s += "S1";
		else
			s += "S0";
		
		if (isNotificationsEnabled)
			s += "N1";
		else
			s += "N0";

		if (isPreloadAdsEnabled)
			s += "P1";
		else
			s += "P0";

		if (isForceENotationEnabled)
			s += "F1";
		else
			s += "F0";

		return s;
	}
}
