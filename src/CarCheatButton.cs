/*
 * Debug shortcut that opens the car trunk win popup at once and then disables itself.
 */
using UnityEngine;

public class CarCheatButton : AbstractButton
{
    [SerializeField]
    private CarTrunkController _carTrunkController;

    protected override void ButtonAction()
    {
        _carTrunkController.ShowFinishPopup();
        Collider.enabled = false;
    }
}
