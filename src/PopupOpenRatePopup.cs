/*
 * Button whose action only runs the base AbstractButton action, adding nothing.
 */
using UnityEngine;
using Zenject;
using Newtonsoft.Json.Linq;

public class PopupOpenRatePopup : AbstractButton 
{
    protected override void ButtonAction()
    {
        base.ButtonAction();
    }
}
