/*
 * Draws an IMGUI test screen with three buttons that open a system dialog offering one, two or
 * three answers through the injected dialog service; every answer and the dismissal only write a
 * log line. Sizes and positions scale with the screen, so the layout keeps its proportions on any
 * resolution.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class SystemDialogDemo : MonoBehaviour
{
    [Inject] private readonly ISystemDialogService _systemDialogService;

    private float _deltaTime;

    /// <summary>
    /// Runs for every GUI event; GUI.Button returns true only for the event in which the click
    /// completes, so each click opens one dialog.
    /// </summary>
    public void OnGUI()
    {
        // Font size is 3.5% of screen width, truncated: a 1080 px wide screen gives 37.
        GUI.skin.button.fontSize = (int)(0.035f * Screen.width);
        // With buttons 3 margins tall, tops at 1, 4.5 and 8 margins leave half a margin between
        // them: on a 1920 px tall screen they sit at 96, 432 and 768 and are 288 high.
        var margin = 0.05f * Screen.height;
        var buttonWidth = 0.35f * Screen.width;
        var buttonHeight = 0.15f * Screen.height;
        var buttonX = 0.1f * Screen.width;

        var buttonRect1 = new Rect(buttonX, margin, buttonWidth, buttonHeight);
        if (GUI.Button(buttonRect1, "Dialog with one\npossible answer"))
        {
            // The dialog only appears with a service that shows one; the default service ignores
            // the request.
            _systemDialogService.Show(new MobileSystemDialog(
                titleText: "Dialog title",
                bodyText: "Dialog body",
                buttons: new List<MobileSystemDialogButton>
                {
                    new MobileSystemDialogButton("Answer 1", () => { Debug.Log("Answer 1 click"); })
                },
                onDissmiss: () => { Debug.Log("dissmis"); }
            ));
        }

        var buttonRect2 = new Rect(buttonX, margin * 4.5f, buttonWidth, buttonHeight);
        if (GUI.Button(buttonRect2, "Dialog with two\npossible answers"))
        {
            _systemDialogService.Show(new MobileSystemDialog(
                titleText: "Dialog title",
                bodyText: "Dialog body",
                buttons: new List<MobileSystemDialogButton>
                {
                    new MobileSystemDialogButton("Answer 1", () => { Debug.Log("Answer 1 click"); }),
                    new MobileSystemDialogButton("Answer 2", () => { Debug.Log("Answer 2 click"); })
                },
                onDissmiss: () => { Debug.Log("dissmis"); }
            ));
        }

        var buttonRect3 = new Rect(buttonX, margin * 8f, buttonWidth, buttonHeight);
        if (GUI.Button(buttonRect3, "Dialog with three\npossible answers"))
        {
            _systemDialogService.Show(new MobileSystemDialog(
                titleText: "Dialog title",
                bodyText: "Dialog body",
                buttons: new List<MobileSystemDialogButton>
                {
                    new MobileSystemDialogButton("Answer 1", () => { Debug.Log("Answer 1 click"); }),
                    new MobileSystemDialogButton("Answer 2", () => { Debug.Log("Answer 2 click"); }),
                    new MobileSystemDialogButton("Answer 3", () => { Debug.Log("Answer 3 click"); })
                },
                onDissmiss: () => { Debug.Log("dissmis"); }
            ));
        }
    }
}
