/*
 * Test button that logs Button Action in green through the LogEditor extension.
 */
using System;

public class testBtn : AbstractButton
{
    protected override void ButtonAction()
    {
        "Button Action".LogEditor(UnityEngine.Color.green);
    }
}
