/*
 * Places the hint prefab with the tapper sprite under its target. When fast is set, a coroutine on
 * Game removes it after 1.5 seconds; otherwise it stays until Destroy is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// The FTUE hint that points where to tap: on the target, or on the monster when there is none.
public class TapperItem {

	private const float FAST_TAPPER_SECONDS = 1.5f;

	private GameObject tapperItem;

	public TapperItem (bool fast, GameObject target) {
		tapperItem = Object.Instantiate(GameObjectRef.TapperItem) as GameObject;
		tapperItem.GetComponent<Image>().sprite = Resources.Load<Sprite>("Menu/tapper");

		// A null target puts the hint on the monster image.
		Transform parent = target != null ? target.transform : GameObjectRef.MonsterImage.transform;
		tapperItem.transform.SetParent(parent, false);

		if (fast) {
			Game.StartChildCoroutine(DestroyAfter(FAST_TAPPER_SECONDS));
		}
	}

	public void RandomizeAchor()
	{
		// Picks a random point inside the middle 60% of the parent, such as 0.5, 0.3.
		float rX = Random.Range(0.2f, 0.8f);
		float rY = Random.Range(0.2f, 0.8f);

		RectTransform rt = tapperItem.transform.GetComponent<RectTransform>();
		// Setting min and max to the same point pins the hint to that point instead of stretching
		// it.
		rt.anchorMin = new Vector2(rX, rY);
		rt.anchorMax = new Vector2(rX, rY);
	}

	public void Destroy()
	{
		Object.Destroy(tapperItem);
	}

	private IEnumerator DestroyAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Destroy();
	}
}
