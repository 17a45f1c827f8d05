/*
 * Shows a native popup on Android only, built from the dialog's title, body and buttons, with each
 * button's action and the optional dismiss callback wired in; elsewhere it does nothing.
 */
using UnityEngine;

public class AndroidSystemDialogService : ISystemDialogService
{
    public void Show(MobileSystemDialog mobileSystemDialog)
    {
        if (Application.platform != RuntimePlatform.Android) return;
        var dialog = new MNPopup(mobileSystemDialog.TitleText, mobileSystemDialog.BodyText);

        foreach (var button in mobileSystemDialog.Buttons)
        {
            dialog.AddAction(button.ButtonLabel, () => { button.Action(); });
        }

        dialog.AddDismissListener(() =>
        {
            if (mobileSystemDialog.OnDissmiss != null) mobileSystemDialog.OnDissmiss();
        });

        dialog.Show();
    }
}
