using UnityEngine;
using UnityEngine.Events;

public abstract class Dialog {

	// Public to allow subclasses to edit data on the dialog. 
	protected GameObject dialog;

	// optional call to access a specified panel within the dialog. 
	public abstract GameObject Instantiate();

	/// <summary>
	/// Instantiate is a virtual call made from this base constructor, so it runs before the
	/// subclass constructor body and cannot use that subclass's fields.
	/// </summary>
	protected Dialog() {
		dialog = Instantiate();
		dialog.transform.SetParent(GameObjectRef.DialogPanel.transform, false);
		dialog.transform.SetAsFirstSibling();
		GameObjectRef.DialogPanel.SetActive(true);
	}

	public void CloseDialog () {
		Object.Destroy(dialog);
		DialogManager.CloseDialog();
	}

	/// <summary>
	/// exitCall runs only after the dialog is queued for destruction and the manager is told it
	/// closed.
	/// </summary>
	public void CloseDialogWithAction (UnityAction exitCall) {
		Object.Destroy(dialog);
		DialogManager.CloseDialog();
		exitCall();
	}
}
