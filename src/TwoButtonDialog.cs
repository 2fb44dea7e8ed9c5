using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TwoButtonDialog : Dialog {

  public TwoButtonDialog(string title, string text, UnityAction exitCall) {
  	SetComponents(title, text, exitCall);
  }

  public override GameObject Instantiate() {
  	return Object.Instantiate(GameObjectRef.TwoButtonDialog) as GameObject;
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
  	dialog.transform.Find("Button Panel/Cancel Button").GetComponent<Button>().onClick.AddListener(CloseDialog);
  }

}
