using UnityEngine;
using UnityEngine.UI;

// An ability icon in a hero's skills panel: bright once purchased, dimmed until then.
public class HeroSkillItem {

	private static readonly Color dimmed = new Color(0.3f, 0.3f, 0.3f, 1f);

	private GameObject heroSkillItem;

	public HeroSkillItem (bool purchased, int order) {
		heroSkillItem = Object.Instantiate(GameObjectRef.HeroSkillItem) as GameObject;

		// Frame and icon take the same color, so an unpurchased skill is dimmed as a whole.
		Color color = purchased ? GameConstants.color_white : dimmed;
		heroSkillItem.GetComponent<Image>().color = color;
		heroSkillItem.transform.Find("Icon").GetComponent<Image>().color = color;
	}

	public GameObject GetGameObject()
	{
		return heroSkillItem;
	}
}
