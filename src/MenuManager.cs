/*
 * Controls the tabbed menu. Initialize wires the five tab buttons, makes Heroes the starting tab
 * and loads the button sprites. Each Show*Tab method hides the current panel by scaling its x to 0
 * and shows its own panel at scale 1. It moves the selected sprite from the old button to the new
 * one and shows the hero level-up factor button only on Heroes. The scroll coroutines move a
 * list's RectTransform so that a given row comes into view. Initialize must run before any Show
 * call, because those calls dereference currentMenu and the sprites.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Extensions;

public class MenuManager
{
	public static Sprite SELECTED_BUTTON = null;
	public static Sprite NORMAL_BUTTON = null;

	public static Sprite ENABLED_LVL_BUTTON = null;
	public static Sprite DISABLED_LVL_BUTTON = null;

	public static Sprite ENABLED_REWARD_BUTTON = null;
	public static Sprite DISABLED_REWARD_BUTTON = null;

	public static Sprite[] ABILITY_BACKGROUNDS = null;

	/// <summary>
	/// Tabs are compared by GameObject name, so two panels sharing a name would count as the same
	/// tab.
	/// </summary>
	public static GameObject currentMenu;
	public static Button currentButton;

	public static void Initialize()
	{
		GameObjectRef.HeroesMenuButton.onClick.AddListener(ShowHeroesTab);
		GameObjectRef.IapMenuButton.onClick.AddListener(ShowIapTab);
		GameObjectRef.BonusesMenuButton.onClick.AddListener(ShowBonusesTab);
        GameObjectRef.AchievementsMenuButton.onClick.AddListener(ShowAchievementsTab);
		GameObjectRef.SettingsMenuButton.onClick.AddListener(ShowSettingsTab);

		// Assumes the Heroes panel is already the visible one at start, since nothing is scaled
		// here.
		currentMenu = GameObjectRef.HeroesMenu;
		currentButton = GameObjectRef.HeroesMenuButton;

		SELECTED_BUTTON = Resources.Load<Sprite>("Menu/menu_button_selected");
		NORMAL_BUTTON = Resources.Load<Sprite>("Menu/menu_button_normal");

		ENABLED_LVL_BUTTON = Resources.Load<Sprite>("Menu/level_up_button_enabled");
		DISABLED_LVL_BUTTON = Resources.Load<Sprite>("Menu/level_up_button_disabled");

        ENABLED_REWARD_BUTTON = Resources.Load<Sprite>("Menu/reward-enabled");
        DISABLED_REWARD_BUTTON = Resources.Load<Sprite>("Menu/reward-disabled");

        // LoadAll returns every sprite under that Resources folder.
        ABILITY_BACKGROUNDS = Resources.LoadAll<Sprite>("Menu/Abilities/1");
	}

	public static void ShowHeroesTab()
	{
		// An early return when the tab is already shown leaves scales and button sprites
		// untouched.
		if (currentMenu.name.Equals(GameObjectRef.HeroesMenu.name))
		{
			return;
		}

		// Scaling x to 0 hides the panel but keeps its GameObject active.
		currentMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);

		GameObjectRef.HeroesMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

		currentMenu = GameObjectRef.HeroesMenu;

		// The old button must be un-highlighted before currentButton is reassigned, or it stays
		// shown as selected.
		SetCurrentMenuButtonInactive();

		currentButton = GameObjectRef.HeroesMenuButton;

		SetCurrentMenuButtonActive();

		// The level-up factor button is shown only on the Heroes tab; every other tab hides it.
		GameObjectRef.HeroLevelUpFactorButton.SetActive(true);
	}

	public static void ShowIapTab()
	{
		if (currentMenu.name.Equals(GameObjectRef.IapMenu.name))
		{
			return;
		}

		currentMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);

		GameObjectRef.IapMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

		currentMenu = GameObjectRef.IapMenu;

		SetCurrentMenuButtonInactive();

		currentButton = GameObjectRef.IapMenuButton;

		SetCurrentMenuButtonActive();

		GameObjectRef.HeroLevelUpFactorButton.SetActive(false);
	}

	public static void ShowBonusesTab()
	{
		if (currentMenu.name.Equals(GameObjectRef.BonusesMenu.name))
		{
			return;
		}

		currentMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);

		GameObjectRef.BonusesMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

		currentMenu = GameObjectRef.BonusesMenu;

		SetCurrentMenuButtonInactive();

		currentButton = GameObjectRef.BonusesMenuButton;

		SetCurrentMenuButtonActive();

		GameObjectRef.HeroLevelUpFactorButton.SetActive(false);
	}

	public static void ShowAchievementsTab()
	{
		if (currentMenu.name.Equals(GameObjectRef.AchievementsMenu.name))
		{
			return;
		}

		currentMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);

		GameObjectRef.AchievementsMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

		currentMenu = GameObjectRef.AchievementsMenu;

		SetCurrentMenuButtonInactive();

		currentButton = GameObjectRef.AchievementsMenuButton;

		SetCurrentMenuButtonActive();

		GameObjectRef.HeroLevelUpFactorButton.SetActive(false);
	}

	public static void ShowSettingsTab()
	{
		if (currentMenu.name.Equals(GameObjectRef.SettingsMenu.name))
		{
			return;
		}

		currentMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);

		GameObjectRef.SettingsMenu.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

		currentMenu = GameObjectRef.SettingsMenu;

		SetCurrentMenuButtonInactive();

		currentButton = GameObjectRef.SettingsMenuButton;

		SetCurrentMenuButtonActive();

		GameObjectRef.HeroLevelUpFactorButton.SetActive(false);
	}

	public static void SetCurrentMenuButtonActive()
	{
		currentButton.image.sprite = SELECTED_BUTTON;
	}

	public static void SetCurrentMenuButtonInactive()
	{
		currentButton.image.sprite = NORMAL_BUTTON;
	}

	public static IEnumerator ScrollToNthHero(int groupId)
	{
		// Waits one frame before reading the child count and rect height.
		yield return 0;

		int visibleChildCount = 4;

		// Any of the first four groups snaps to the top row. For example, group 3 becomes 0 and
		// then 2 after the offset below, while group 10 becomes 12.
		if (groupId < visibleChildCount)
		{
			groupId = 0;
		}

		//add 2 cause we start at the 3rd monster
		groupId += 2;

		RectTransform rt = GameObjectRef.HeroesList.GetComponent<RectTransform>();

		int childCount = GameObjectRef.HeroesList.transform.GetActiveChildCount();

		// With fewer than four active rows, the list is left where it is.
		if (childCount < visibleChildCount)
		{
			yield break;
		}

		float height = rt.rect.height;

		// Assumes equal row heights. For example, a height of 1200 over 20 active rows gives 60
		// per row, so group 10 leads to y = 60 × 12 = 720.
		height /= childCount;

		float y = height * groupId;

		rt.localPositionTo(0.5f, new Vector3(0, y, 0), false);
	}

	/// <summary>
	/// Same as ScrollToNthHero but for any list and without the +2 row offset. For example, index 5
	/// with 10 rows in a height of 500 gives y = 250.
	/// </summary>
	public static IEnumerator ScrollToElement(GameObject contentList, int index)
	{
		yield return 0;

		int visibleChildCount = 4;

		if (index < visibleChildCount)
		{
			index = 0;
		}

		RectTransform rt = contentList.GetComponent<RectTransform>();

		int childCount = contentList.transform.GetActiveChildCount();

		if (childCount < visibleChildCount)
		{
			yield break;
		}

		float height = rt.rect.height;

		height /= childCount;

		float y = height * index;

		rt.localPositionTo(0.5f, new Vector3(0, y, 0), false);
	}
}
