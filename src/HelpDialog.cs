/*
 * Shows the help prefab as a dialog whose one button closes it, wired after the base constructor
 * has placed the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpDialog : Dialog {

	public HelpDialog() {
  	SetComponents();
  }

  public override GameObject Instantiate() {
  	return Object.Instantiate(GameObjectRef.HelpDialog) as GameObject;
  }

  public void SetComponents() {
  	dialog.transform.Find("Button Panel/Dialog Button").GetComponent<Button>().onClick.AddListener(CloseDialog);
  }

}
