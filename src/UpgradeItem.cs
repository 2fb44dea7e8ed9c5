/*
 * One upgrade row. The constructor instantiates the UpgradeItem prefab, wraps its buy button in a
 * GameButton without sprites, labels the button Buy, attaches the row to the given list and shows
 * the upgrade's ability name and description. Callers then set the cost and the unlock level text,
 * and can hide the buy panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem {

	private GameObject upgradeItem;
	private Text nameComponent;
	private Text descriptionComponent;
	private Text unlockComponent;
	private GameObject buttonPanel;
	private GameButton buyButton;
	private Text costComponent;
	public Upgrade upgrade;

	public UpgradeItem (Transform list, Upgrade u) {
		upgrade = u;
		upgradeItem = Object.Instantiate(GameObjectRef.UpgradeItem) as GameObject;

		nameComponent = upgradeItem.transform.Find("Panel/Name").GetComponent<Text>();
		descriptionComponent = upgradeItem.transform.Find("Panel/Description Text").GetComponent<Text>();
		unlockComponent = upgradeItem.transform.Find("Panel/Unlock Text").GetComponent<Text>();
		buttonPanel = upgradeItem.transform.Find("Button Panel").gameObject;
		// No sprites are given, so Enable and Disable only change whether the button can be
		// pressed.
		buyButton = new GameButton(buttonPanel.transform.Find("Buy Button").GetComponent<Button>());
		buyButton.Get().transform.Find("Buy Text").GetComponent<Text>().text = "Buy";
		costComponent = buyButton.Get().transform.Find("Cost Panel/Cost").GetComponent<Text>();

		upgradeItem.transform.SetParent(list, false);

		nameComponent.text = upgrade.abilityName;
		descriptionComponent.text = upgrade.description;
	}

	public GameButton GetBuyButton()
	{
		return buyButton;
	}

	public void SetCost(double cost)
	{
		// Uses FormatValue, so 1234567 shows as 1.235M unless e notation is forced in settings.
		costComponent.text = Formulas.FormatValue(cost);
	}

	// Owned or locked: the description takes the place of the buy button
	public void SetDescriptionOverflow()
	{
		// Hiding the whole panel removes the cost along with the button; nothing in this class
		// shows it again.
		buttonPanel.SetActive(false);
	}

	public void SetUnlockLevelText(int level)
	{
		unlockComponent.text = "Unlocks at level " + level;
	}
}
