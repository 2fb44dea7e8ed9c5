/*
 * Uses the two-button image prefab through the overridden Instantiate and wires its cancel button
 * to CloseDialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// A OneButtonImageDialog with a cancel button that only closes.
public class TwoButtonImageDialog : OneButtonImageDialog {

  public TwoButtonImageDialog(string text, string imagePath, UnityAction exitCall) : base(text, imagePath, exitCall) {
  	// Uses the dialog object, which is set by the time the base constructor has run.
  	dialog.transform.Find("Button Panel/Cancel Button").GetComponent<Button>().onClick.AddListener(CloseDialog);
  }

  public override GameObject Instantiate() {
  	return Object.Instantiate(GameObjectRef.TwoButtonImageDialog) as GameObject;
  }

}
