/*
 * Builds one row of the achievements list from a prefab, caching its description text, progress
 * slider, progress text and reward button so later setters only write values; the row is attached
 * under the achievements list as soon as it is constructed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem {

	private GameObject achievementItem;
	private Text descriptionComponent;
	private Slider barComponent;
	private Text progressTextComponent;
	private GameButton rewardButton;
	private Text rewardComponent;

	public AchievementItem ( ) {
		achievementItem = Object.Instantiate(GameObjectRef.AchievementItemPrefab) as GameObject;

		descriptionComponent = achievementItem.transform.Find("Description Text").GetComponent<Text>();
		barComponent = achievementItem.transform.Find("Progress Panel/Progress Bar").GetComponent<Slider>();
		progressTextComponent = achievementItem.transform.Find("Progress Panel/Text").GetComponent<Text>();
		rewardButton = new GameButton(achievementItem.transform.Find("Button Panel/Reward Button").GetComponent<Button>(),
		    MenuManager.ENABLED_REWARD_BUTTON, MenuManager.DISABLED_REWARD_BUTTON);
		rewardComponent = rewardButton.Get().transform.Find("Text").GetComponent<Text>();

		// Passing false keeps the prefab's local layout instead of preserving its world position
		// under the new parent.
		achievementItem.transform.SetParent(GameObjectRef.AchievementsList.transform, false);
	}

	public void SetDescription(string text)
	{
		descriptionComponent.text = text;
	}

	public void SetProgress(double progress, double maxProgress)
	{
		// The bar takes a percentage, e.g. 30 of 120 gives 25; a maxProgress of zero yields
		// Infinity or NaN here.
		barComponent.value = (float)((progress / maxProgress) * 100.00);
		// Only the text clamps progress, so 150 of 120 shows 120 as both numbers.
		progressTextComponent.text = Formulas.FormatValue(System.Math.Min(progress, maxProgress)) + "/" + Formulas.FormatValue(maxProgress);
	}

	public void SetRewardText(string text)
	{
		rewardComponent.text = text;
	}

	public GameButton GetRewardButton()
	{
		return rewardButton;
	}
}
