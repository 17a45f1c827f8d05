using UnityEngine;

/// <summary>
/// Tapping the ticket passes the action to TransitionController.TicketClick.
/// </summary>
public class TicketButton : AbstractButton
{
    [SerializeField] private TransitionController _transitionController;
    
    protected override void ButtonAction()
    {
        _transitionController.TicketClick();
    }
}
