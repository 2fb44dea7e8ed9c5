/*
 * Keeps open dialogs in a list whose first entry is treated as the front. Each Show method appends
 * a new dialog, and CloseDialog drops the front entry and hides the dialog panel once the list is
 * empty. ToggleDialog closes the front dialog through that dialog's own CloseDialog or, with none
 * open, asks the player to confirm quitting.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class DialogManager : Manager {

    private static List<Dialog> dialogs = new List<Dialog>();

    public static void ShowOneButtonDialog(string title, string text, UnityAction exitCall = null) {
        dialogs.Add(new OneButtonDialog(title, text, exitCall));
    }

    public static void ShowOneButtonImageDialog(string text, string imagePath, UnityAction exitCall = null)
    {
        dialogs.Add(new OneButtonImageDialog(text, imagePath, exitCall));
    }

    public static void ShowOneButtonCandyImageDialog(string text, string imagePath, UnityAction exitCall = null)
    {
        dialogs.Add(new OneButtonCandyImageDialog(text, imagePath, exitCall));
    }

    public static void ShowTwoButtonDialog(string title, string text, UnityAction exitCall) {
        dialogs.Add(new TwoButtonDialog(title, text, exitCall));
    }

    public static void ShowTwoButtonImageDialog(string text, string imagePath, UnityAction exitCall) {
        dialogs.Add(new TwoButtonImageDialog(text, imagePath, exitCall));
    }

    public static void ShowHelpDialog() {
        dialogs.Add(new HelpDialog());
    }

    public static void ShowStatsDialog() {
        dialogs.Add(new StatsDialog(player));
    }

    public static void ShowHeroInfoDialog(int monsterGroupId) {
        dialogs.Add(new HeroInfoDialog(monsterGroupId));
    }

    /// <summary>
    /// Always removes index 0, so dialogs close in the order they were opened. It expects at least
    /// one open dialog, because List.RemoveAt throws on an empty list.
    /// </summary>
    public static void CloseDialog() {
        dialogs.RemoveAt(0);
        if (dialogs.Count == 0) {
            GameObjectRef.DialogPanel.SetActive(false);
        }
    }

    public static void ToggleDialog() {
        if (dialogs.Count > 0) {
            dialogs[0].CloseDialog();
        }
        else {
            // Confirming runs Game.Quit; the prompt has no title.
            ShowTwoButtonDialog(string.Empty, "Are you sure you want to quit?", Game.Quit);
        }
    }
}
