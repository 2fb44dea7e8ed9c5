using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// A row of the settings list with one button that runs its action (the debug items).
public class SettingsItem {

	private GameObject settingsItem;

	public SettingsItem (string name, UnityAction action) {
		settingsItem = Object.Instantiate(GameObjectRef.SettingsItem) as GameObject;
		settingsItem.name = name;

		Button button = settingsItem.transform.Find("Button").GetComponent<Button>();
		button.transform.Find("Text").GetComponent<Text>().text = name;
		button.onClick.AddListener(action);

		settingsItem.transform.SetParent(GameObjectRef.SettingsList.transform, false);
	}
}
