/*
 * Builds one row from the IapProductRow prefab, keeps its image, name, cost text and buy button,
 * and attaches it to the store list; the setters fill it in, and callers hook the buy button.
 */
using UnityEngine;
using UnityEngine.UI;

// A coin pack in the store list, bought through billing.
public class IapProductRow {

	private GameObject iapProductRow;
	private Image imageComponent;
	private Text nameComponent;
	private Button buyButton;
	private Text costComponent;

	public IapProductRow ( ) {
		iapProductRow = Object.Instantiate(GameObjectRef.IapProductRow) as GameObject;

		imageComponent = iapProductRow.transform.Find("Image").GetComponent<Image>();
		nameComponent = iapProductRow.transform.Find("Panel/Name").GetComponent<Text>();
		buyButton = iapProductRow.transform.Find("Button Panel/Buy Button").GetComponent<Button>();
		// The cost text is a child of the buy button, not of the row's panel.
		costComponent = buyButton.transform.Find("Cost").GetComponent<Text>();

		// With false, the row keeps its prefab layout local to the list instead of its world
		// position.
		iapProductRow.transform.SetParent(GameObjectRef.StoreList.transform, false);
	}

	public void SetImage(Sprite sprite)
	{
		imageComponent.sprite = sprite;
	}

	public void SetName(string text)
	{
		nameComponent.text = text;
	}

	public void SetCost(string price)
	{
		costComponent.text = price;
	}

	public Button GetBuyButton()
	{
		return buyButton;
	}
}
