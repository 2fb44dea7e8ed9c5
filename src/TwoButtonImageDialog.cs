using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TwoButtonImageDialog : Dialog {

  public TwoButtonImageDialog(string text, string imagePath, UnityAction exitCall) {
  	SetComponents(text, imagePath, exitCall);
  }

  public override GameObject Instantiate() {
  	return Object.Instantiate(GameObjectRef.TwoButtonImageDialog) as GameObject;
  }

  public void SetComponents(string text, string imagePath, UnityAction exitCall) {
  	dialog.transform.Find("Text").GetComponent<Text>().text = text;
  	dialog.transform.Find("Image").GetComponent<Image>().sprite = IconManager.GetMonsterAtlas().GetSprite(imagePath);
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
