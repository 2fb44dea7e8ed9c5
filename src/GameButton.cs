/*
 * Wraps a UI Button: Enable and Disable flip interactable and, when the matching sprite was given,
 * swap the image; Show and Hide toggle the button's object.
 */
using UnityEngine;
using UnityEngine.UI;

// A button that can be enabled, disabled (with its sprites when given), shown and hidden.
public class GameButton {

	private Button button;
	private Sprite enabledSprite;
	private Sprite disabledSprite;

	public GameButton(Button button, Sprite enabledSprite = null, Sprite disabledSprite = null) {
		this.button = button;
		this.enabledSprite = enabledSprite;
		this.disabledSprite = disabledSprite;
		// Without an enabled sprite, the button keeps the image it already has.
		if (enabledSprite != null) {
			button.image.sprite = enabledSprite;
		}
	}

	public Button Get()
	{
		return button;
	}

	public void Enable()
	{
		button.interactable = true;
		if (enabledSprite != null) {
			button.image.sprite = enabledSprite;
		}
	}

	public void Disable()
	{
		button.interactable = false;
		if (disabledSprite != null) {
			button.image.sprite = disabledSprite;
		}
	}

	public void Show()
	{
		button.gameObject.SetActive(true);
	}

	public void Hide()
	{
		button.gameObject.SetActive(false);
	}
}
