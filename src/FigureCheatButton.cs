using UnityEngine;

public class FigureCheatButton : AbstractButton
{
    [SerializeField]
    private FigureGameController _figureGameController;

    /// <summary>
    /// Jumps straight to the win popup and disables itself so it fires once.
    /// </summary>
    protected override void ButtonAction()
    {
        _figureGameController.ShowFinishPopup();
        Collider.enabled = false;
    }
}
