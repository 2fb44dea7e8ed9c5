/*
 * Builds and drives one row of the heroes list. The constructor clones the HeroItem prefab, finds
 * its child controls by path and attaches the clone under the heroes list, and the setters then
 * write the name, level, dps, cost and button text into those controls. SetAbilitySprite has to
 * come before AddSkill, because AddSkill paints each skill icon with the stored background, which
 * is null until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroItem {

	private GameObject heroItem;
	private Image imageComponent;
	private Button heroButton;
	private Text nameComponent;
	private Text levelComponent;
	private Text dpsComponent;
	private Transform skillsPanel;
	private GameButton levelUpButton;
	private Text levelUpText;
	private Text costComponent;
	private Sprite abilitySprite;

	public HeroItem (int groupId) {
		// The Find paths below must match the prefab's hierarchy: a missing child gives null, and
		// GetComponent on it throws.
		heroItem = Object.Instantiate(GameObjectRef.HeroItem) as GameObject;

		imageComponent = heroItem.transform.Find("Hero Image").GetComponent<Image>();
		heroButton = imageComponent.GetComponent<Button>();
		nameComponent = heroItem.transform.Find("Panel/Name").GetComponent<Text>();
		levelComponent = heroItem.transform.Find("Panel/Level").GetComponent<Text>();
		dpsComponent = heroItem.transform.Find("Panel/Dps").GetComponent<Text>();
		skillsPanel = heroItem.transform.Find("Skills Panel");
		levelUpButton = new GameButton(heroItem.transform.Find("Level Up Button Panel/Level Up Button").GetComponent<Button>(),
			MenuManager.ENABLED_LVL_BUTTON, MenuManager.DISABLED_LVL_BUTTON);
		levelUpText = levelUpButton.Get().transform.Find("Level Up Text").GetComponent<Text>();
		costComponent = levelUpButton.Get().transform.Find("Cost Panel/Cost").GetComponent<Text>();

		// Passing false keeps the prefab's local layout instead of its world position under the
		// new parent.
		heroItem.transform.SetParent(GameObjectRef.HeroesList.transform, false);
	}

	public void SetImage(Sprite sprite)
	{
		imageComponent.sprite = sprite;
	}

	public void SetImageUnknown()
	{
		// An opaque black tint turns the sprite into a silhouette; ResetImageColor undoes it, but
		// the "???" name stays until SetName.
		imageComponent.color = new Color(0f, 0f, 0f, 1f);
		nameComponent.text = "???";
	}

	public void ResetImageColor()
	{
		imageComponent.color = GameConstants.color_white;
	}

	// The background of the hero's skill icons
	public void SetAbilitySprite(Monster monster)
	{
		// The modulo cycles through the backgrounds, so with three backgrounds groupId 4 gets
		// index 1.
		abilitySprite = MenuManager.ABILITY_BACKGROUNDS[monster.groupId % MenuManager.ABILITY_BACKGROUNDS.Length];
	}

	public void SetName(string text)
	{
		nameComponent.text = text;
	}

	public void SetLevel(int level)
	{
		levelComponent.text = "Lv. " + level;
	}

	public void SetDps(double dps)
	{
		// For example, 1500000 gives "1.5M DPS": Log10 is about 6.18, so the value is divided by
		// 1000 twice, unless forced e notation is set.
		dpsComponent.text = Formulas.FormatValue(dps) + " DPS";
	}

	public void SetCost(double cost)
	{
		costComponent.text = Formulas.FormatValue(cost);
	}

	public void ToggleLevelUpText()
	{
		levelUpText.text = "Level Up";
	}

	public void ToggleCatchText()
	{
		levelUpText.text = "Catch";
	}

	public Button GetHeroItemButton()
	{
		return heroButton;
	}

	public GameButton GetLevelUpButton()
	{
		return levelUpButton;
	}

	public void SetActive(bool active)
	{
		heroItem.SetActive(active);
	}

	public bool IsActive()
	{
		return heroItem.activeSelf;
	}

	public int GetAbilityCount()
	{
		// Counts every child of the skills panel, including any that the prefab already holds.
		return skillsPanel.childCount;
	}

	public void AddSkill(HeroSkillItem skill)
	{
		skill.GetGameObject().GetComponent<Image>().sprite = abilitySprite;
		skill.GetGameObject().transform.SetParent(skillsPanel, false);
	}

	public Transform GetSkillsPanel()
	{
		return skillsPanel;
	}

	public GameObject GetGameObject()
	{
		return heroItem;
	}
}
