/*
 * Builds one row of the bonus store list for a given Bonus from a prefab, caching its image, name,
 * description and buy button parts, and loads its icon by the bonus name. Callers fill the texts
 * and cost through the setters and switch the row between buyable and maxed with MarkMaxed and
 * MarkUnMaxed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusItem {

	private GameObject bonusItem;
	private Image imageComponent;
	private Text nameComponent;
	private Text descriptionComponent;
	private GameButton buyButton;
	private Text upgradeText;
	private Text costComponent;
	private GameObject costPanel;
	public Bonus bonus;

	public BonusItem (Bonus b) {
		bonus = b;
		bonusItem = Object.Instantiate(GameObjectRef.BonusItem) as GameObject;

		imageComponent = bonusItem.transform.Find("Image").GetComponent<Image>();
		nameComponent = bonusItem.transform.Find("Panel/Name").GetComponent<Text>();
	    descriptionComponent = bonusItem.transform.Find("Panel/Description Text").GetComponent<Text>();
	    buyButton = new GameButton(bonusItem.transform.Find("Button Panel/Buy Button").GetComponent<Button>());
	    upgradeText = buyButton.Get().transform.Find("Buy Text").GetComponent<Text>();
		costPanel = buyButton.Get().transform.Find("Cost Panel").gameObject;
	    costComponent = buyButton.Get().transform.Find("Cost Panel/Cost").GetComponent<Text>();

		bonusItem.transform.SetParent(GameObjectRef.BonusList.transform, false);

		// Resources.Load returns null when no sprite exists at this path, leaving the image
		// without a sprite.
		SetImage(Resources.Load<Sprite>("Icons/Mystic Store/" + bonus.name));
	}

	public void SetImage(Sprite sprite)
	{
		imageComponent.sprite = sprite;
	}

	public void SetName(string text, double level = 0)
	{
		var suffix = "";
		// Level 0 or below shows the bare name; level 3 appends " (Level 3)".
		if (level > 0) {
			suffix = " (Level " + level + ")";
		}
		nameComponent.text = text + suffix;
	}

	public void SetDescription(PlayerBonus playerBonus)
	{
		// $X1 becomes the total effect and $X2 the per-level amount: amount 5 at level 3 inserts
		// the value 15 and the text "5".
		descriptionComponent.text = bonus.description.Replace("$X1", Formulas.FormatValue(bonus.amount*playerBonus.level)).Replace("$X2", bonus.amount.ToString());
	}

	public void SetCost(double cost)
	{
		costComponent.text = Formulas.FormatValue(cost);
	}

	public GameButton GetBuyButton()
	{
		return buyButton;
	}

	public void MarkMaxed()
	{
		buyButton.Disable();
		costPanel.SetActive(false);
		upgradeText.text = GameDataManager.getMessage("dust_store", "buy_button", "maxed_out");
	}

	/// <summary>
	/// Restores the buy text and the cost panel; the buy button's enabled state is left as it is.
	/// </summary>
	public void MarkUnMaxed()
	{
		upgradeText.text = GameDataManager.getMessage("dust_store", "buy_button", "buy");
		costPanel.SetActive(true);
	}
}
