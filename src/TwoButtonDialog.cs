/*
 * Uses the two-button prefab through the overridden Instantiate and wires its cancel button to
 * CloseDialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// A OneButtonDialog with a cancel button that only closes.
public class TwoButtonDialog : OneButtonDialog {

  public TwoButtonDialog(string title, string text, UnityAction exitCall) : base(title, text, exitCall) {
  	// Uses the dialog object, which is set by the time the base constructor has run.
  	dialog.transform.Find("Button Panel/Cancel Button").GetComponent<Button>().onClick.AddListener(CloseDialog);
  }

  public override GameObject Instantiate() {
  	return Object.Instantiate(GameObjectRef.TwoButtonDialog) as GameObject;
  }

}
