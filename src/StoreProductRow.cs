/*
 * A row in the store list, built from the StoreProductRow prefab for one StoreProduct, which it
 * keeps so callers can read it back. The constructor finds the image, the name and description
 * texts, and the buy button with its buy text and cost panel, then attaches the row to the store
 * list. The setters fill the texts and set whether the cost panel shows next to the buy text,
 * whether the button can be pressed and whether it is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreProductRow {

	private GameObject storeProductRow;
	private Image imageComponent;
	private Text nameComponent;
	private Text descriptionComponent;
	private Button buyButton;
	private Text buyText;
	private GameObject costPanel;
	private Text costComponent;
	private StoreProduct storeProduct;

	public StoreProductRow (StoreProduct product) {
		storeProduct = product;
		storeProductRow = Object.Instantiate(GameObjectRef.StoreProductRow) as GameObject;

		imageComponent = storeProductRow.transform.Find("Image").GetComponent<Image>();
		nameComponent = storeProductRow.transform.Find("Panel/Name").GetComponent<Text>();
		descriptionComponent = storeProductRow.transform.Find("Panel/Description Text").GetComponent<Text>();
		buyButton = storeProductRow.transform.Find("Button Panel/Buy Button").GetComponent<Button>();
		buyText = buyButton.transform.Find("Buy Text").GetComponent<Text>();
		costPanel = buyButton.transform.Find("Cost Panel").gameObject;
		// The cost text is inside the cost panel, so hiding the panel also hides the cost.
		costComponent = buyButton.transform.Find("Cost Panel/Cost").GetComponent<Text>();

		storeProductRow.transform.SetParent(GameObjectRef.StoreList.transform, false);
	}

	public void SetImage(Sprite sprite)
	{
		imageComponent.sprite = sprite;
	}

	public void SetName(string text)
	{
		nameComponent.text = text;
	}

	public void SetDescription(string text)
	{
		descriptionComponent.text = text;
	}

	public void SetCost(int cost)
	{
		// The cost is shown as a plain integer, without Formulas formatting.
		costComponent.text = cost.ToString();
	}

	public void SetBuyText(string text)
	{
		buyText.text = text;
		// Setting the buy text also shows the cost panel again.
		costPanel.SetActive(true);
	}

	public void SetBuyTextOnly(string text)
	{
		// Leaves only the label on the button; SetBuyText or EnableCostPanel bring the cost back.
		buyText.text = text;
		costPanel.SetActive(false);
	}

	public void EnableCostPanel()
	{
		costPanel.SetActive(true);
	}

	public Button GetBuyButton()
	{
		return buyButton;
	}

	public void EnableButton()
	{
		buyButton.interactable = true;
	}

	public void DisableButton()
	{
		buyButton.interactable = false;
	}

	public void ShowButton()
	{
		buyButton.gameObject.SetActive(true);
	}

	public void HideButton()
	{
		buyButton.gameObject.SetActive(false);
	}

	public StoreProduct GetStoreProduct()
	{
		return storeProduct;
	}

	public GameObject GetGameObject()
	{
		return storeProductRow;
	}
}
