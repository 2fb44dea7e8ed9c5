/*
 * Each property runs its lookup again on every read and caches nothing: scene objects by full
 * hierarchy path through GameObject.Find, prefabs by name under Resources/Prefabs. A renamed or
 * moved object, or one that is inactive, comes back as null, and the GetComponent call on it then
 * throws.
 */
using UnityEngine;
using UnityEngine.UI;

// The scene objects and prefabs the scripts use, found by their path in the hierarchy when read.
public static class GameObjectRef {

	// Hud
	public static Text ExpText { get { return Find("Canvas/Hud/Exp Text").GetComponent<Text>(); } }
	/// <summary>
	/// Hud texts sit directly under Canvas/Hud; each path must match the scene names exactly,
	/// spaces included.
	/// </summary>
	public static Text DpsText { get { return Find("Canvas/Hud/Dps Text").GetComponent<Text>(); } }
	public static Text ClickDamageText { get { return Find("Canvas/Hud/Click Damage Text").GetComponent<Text>(); } }
	public static Text DustText { get { return Find("Canvas/Hud/Dust Text").GetComponent<Text>(); } }
	public static Text HardCurrencyDisplay { get { return Find("Canvas/Hud/Hard Currency Display").GetComponent<Text>(); } }
	public static Text LevelText { get { return Find("Canvas/Hud/Level Text").GetComponent<Text>(); } }
	public static Text MonsterNumText { get { return Find("Canvas/Hud/Monster Num Text").GetComponent<Text>(); } }
	public static Text AchievementCountText { get { return Find("Canvas/Hud/Achievement Count Text").GetComponent<Text>(); } }

	// Battle
	public static Image MonsterImage { get { return Find("Canvas/Battle/Monster Image").GetComponent<Image>(); } }
	public static Text NameText { get { return Find("Canvas/Battle/Name Text").GetComponent<Text>(); } }
	public static Text HealthText { get { return Find("Canvas/Battle/Health Text").GetComponent<Text>(); } }
	public static Slider HealthBar { get { return Find("Canvas/Battle/Health Bar").GetComponent<Slider>(); } }
	/// <summary>
	/// Awake deactivates this panel, and GameObject.Find does not find inactive objects, so this
	/// reads as null while the panel is hidden.
	/// </summary>
	public static GameObject BossTimerPanel { get { return Find("Canvas/Battle/Boss Timer Panel"); } }
	/// <summary>
	/// Found through the panel's path, so it is only found while the panel is active.
	/// </summary>
	public static Text BossTimerText { get { return Find("Canvas/Battle/Boss Timer Panel/Boss Timer Text").GetComponent<Text>(); } }
	/// <summary>
	/// Awake hides this button, like the back, evolution and random spawn buttons, so each of them
	/// is only found while shown.
	/// </summary>
	public static Button AdvanceToBossButton { get { return Find("Canvas/Battle/Advance To Boss Button").GetComponent<Button>(); } }
	public static Button BackButton { get { return Find("Canvas/Battle/Back Button").GetComponent<Button>(); } }
	public static Button EvolutionButton { get { return Find("Canvas/Battle/Evolution Button").GetComponent<Button>(); } }
	public static Button RandomSpawnButton { get { return Find("Canvas/Battle/Random Spawn Button").GetComponent<Button>(); } }
	public static Button WatchAdButton { get { return Find("Canvas/Battle/Watch Ad Button").GetComponent<Button>(); } }
	public static Button SuperAdsButton { get { return Find("Canvas/Battle/Super Ads Button").GetComponent<Button>(); } }
	public static Button AscensionButton { get { return Find("Canvas/Battle/Ascension Button").GetComponent<Button>(); } }
	public static Image BackgroundImage { get { return Find("Canvas/Battle/Background Image").GetComponent<Image>(); } }
	/// <summary>
	/// Parent under which each ScrollingText instance is placed.
	/// </summary>
	public static GameObject ScrollingTextPanel { get { return Find("Canvas/Battle/Scrolling Text Panel"); } }

	// Menus and their lists
	public static GameObject HeroesMenu { get { return Find("Canvas/Menus/Heroes Menu"); } }
	/// <summary>
	/// Awake collapses this and the other menus by scale instead of deactivating them, so these
	/// lookups still find them.
	/// </summary>
	public static GameObject IapMenu { get { return Find("Canvas/Menus/Iap Menu"); } }
	public static GameObject BonusesMenu { get { return Find("Canvas/Menus/Bonuses Menu"); } }
	public static GameObject AchievementsMenu { get { return Find("Canvas/Menus/Achievements Menu"); } }
	public static GameObject SettingsMenu { get { return Find("Canvas/Menus/Settings Menu"); } }
	/// <summary>
	/// The list objects are the parents that item rows get attached to.
	/// </summary>
	public static GameObject HeroesList { get { return Find("Canvas/Menus/Heroes Menu/Heroes List"); } }
	public static GameObject StoreList { get { return Find("Canvas/Menus/Iap Menu/Store List"); } }
	public static GameObject BonusList { get { return Find("Canvas/Menus/Bonuses Menu/Bonus List"); } }
	public static GameObject AchievementsList { get { return Find("Canvas/Menus/Achievements Menu/Achievements List"); } }
	public static GameObject SettingsList { get { return Find("Canvas/Menus/Settings Menu/Settings List"); } }
	/// <summary>
	/// Unlike the lists, this sits directly under Canvas/Menus and not inside the Heroes Menu.
	/// </summary>
	public static GameObject HeroLevelUpFactorButton { get { return Find("Canvas/Menus/Hero Level Up Factor Button"); } }
	public static GameObject BonusBuyFactorButton { get { return Find("Canvas/Menus/Bonuses Menu/Bonus Buy Factor Button"); } }

	// Menu buttons
	public static Button HeroesMenuButton { get { return Find("Canvas/Menu Buttons/Heroes Menu Button").GetComponent<Button>(); } }
	public static Button IapMenuButton { get { return Find("Canvas/Menu Buttons/Iap Menu Button").GetComponent<Button>(); } }
	public static Button BonusesMenuButton { get { return Find("Canvas/Menu Buttons/Bonuses Menu Button").GetComponent<Button>(); } }
	public static Button AchievementsMenuButton { get { return Find("Canvas/Menu Buttons/Achievements Menu Button").GetComponent<Button>(); } }
	public static Button SettingsMenuButton { get { return Find("Canvas/Menu Buttons/Settings Menu Button").GetComponent<Button>(); } }
	/// <summary>
	/// Nested inside its menu button; Awake hides it, so it is only found while shown.
	/// </summary>
	public static GameObject AchievementsCounter { get { return Find("Canvas/Menu Buttons/Achievements Menu Button/Achievements Counter"); } }

	/// <summary>
	/// Deactivated in Awake, so this reads as null until the panel is shown.
	/// </summary>
	public static GameObject DialogPanel { get { return Find("Canvas/Dialog Panel"); } }

	// Prefabs
	public static GameObject OneButtonDialog { get { return Prefab("OneButtonDialog"); } }
	public static GameObject OneButtonImageDialog { get { return Prefab("OneButtonImageDialog"); } }
	public static GameObject OneButtonCandyImageDialog { get { return Prefab("OneButtonCandyImageDialog"); } }
	public static GameObject TwoButtonDialog { get { return Prefab("TwoButtonDialog"); } }
	public static GameObject TwoButtonImageDialog { get { return Prefab("TwoButtonImageDialog"); } }
	public static GameObject HelpDialog { get { return Prefab("HelpDialog"); } }
	public static GameObject StatsDialog { get { return Prefab("StatsDialog"); } }
	public static GameObject HeroInfoDialog { get { return Prefab("HeroInfoDialog"); } }
	public static GameObject BonusItem { get { return Prefab("BonusItem"); } }
	/// <summary>
	/// The asset name has a space, unlike the other prefab names here.
	/// </summary>
	public static GameObject AchievementItemPrefab { get { return Prefab("Achievement Item"); } }
	public static GameObject HeroItem { get { return Prefab("HeroItem"); } }
	public static GameObject HeroSkillItem { get { return Prefab("HeroSkillItem"); } }
	public static GameObject UpgradeItem { get { return Prefab("UpgradeItem"); } }
	public static GameObject StoreProductRow { get { return Prefab("StoreProductRow"); } }
	public static GameObject IapProductRow { get { return Prefab("IapProductRow"); } }
	public static GameObject SettingsItem { get { return Prefab("SettingsItem"); } }
	public static GameObject TapperItem { get { return Prefab("TapperItem"); } }
	public static GameObject ScrollingText { get { return Prefab("ScrollingText"); } }

	private static GameObject Find(string path) {
		// Returns null when nothing is found at the path, which includes inactive objects.
		return GameObject.Find(path);
	}

	private static GameObject Prefab(string name) {
		// Null when no asset of that name exists under Resources/Prefabs.
		return Resources.Load<GameObject>("Prefabs/" + name);
	}
}
