/*
 * Shows a titled message with a single button. When exitCall is given the button destroys the
 * dialog, tells DialogManager it closed and then runs the callback; when it is null the button
 * only closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class OneButtonDialog : Dialog {

  public OneButtonDialog(string title, string text, UnityAction exitCall) {
  	SetComponents(title, text, exitCall);
  }

  public override GameObject Instantiate() {
  	return Object.Instantiate(GameObjectRef.OneButtonDialog) as GameObject;
  }

  public void SetComponents(string title, string text, UnityAction exitCall) {
  	dialog.transform.Find("Title").GetComponent<Text>().text = title;
  	dialog.transform.Find("Text").GetComponent<Text>().text = text;
  	if (exitCall != null) {
  		dialog.transform.Find("Button Panel/Button").GetComponent<Button>().onClick.AddListener(() => {
  			CloseDialogWithAction(exitCall);
  		});
  	} else {
  		dialog.transform.Find("Button Panel/Button").GetComponent<Button>().onClick.AddListener(CloseDialog);
  	}
  }

}
