/*
 * A new instance instantiates the prefab under the scrolling text panel and starts a coroutine on
 * Game. Every 0.1 seconds for ten steps, the coroutine moves the text up 10 units, and then it
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// A text that floats up from where it is put, then goes away.
public class ScrollingText {

	private const int STEPS = 10;
	private const float STEP_SECONDS = 0.1f;
	private const float STEP_DISTANCE = 10f;

	private GameObject scrollingText;
	private Text textComponent;

	public ScrollingText ( ) {
		scrollingText = Object.Instantiate(GameObjectRef.ScrollingText) as GameObject;
		textComponent = scrollingText.GetComponent<Text>();

		scrollingText.transform.SetParent(GameObjectRef.ScrollingTextPanel.transform, false);

		Game.StartChildCoroutine(FloatUp());
	}

	public void SetText(string text)
	{
		textComponent.text = text;
	}

	public void SetColor(Color color)
	{
		textComponent.color = color;
	}

	public void SetLocation(float x, float y)
	{
		scrollingText.transform.localPosition = new Vector3(x, y, 0f);
	}

	public float GetX()
	{
		return scrollingText.transform.localPosition.x;
	}

	public float GetY()
	{
		return scrollingText.transform.localPosition.y;
	}

	private IEnumerator FloatUp()
	{
		for (int i = 0; i < STEPS; i++) {
			yield return new WaitForSeconds(STEP_SECONDS);
			// Each step moves from the current position, so a SetLocation call right after
			// construction sets the start; the total rise is 100 units over about one second.
			SetLocation(GetX(), GetY() + STEP_DISTANCE);
		}
		Object.Destroy(scrollingText);
	}
}
