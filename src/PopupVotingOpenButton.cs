/*
 * Button that opens the vote popup with no data, passing the empty Start method as its callback.
 */
using UnityEngine;
using Zenject;

public class PopupVotingOpenButton : AbstractButton 
{
    [Inject]
    private PopupManager _popupManager;

    protected override void ButtonAction()
    {
        _popupManager.ShowPopup(PopupId.Vote, null, new System.Action(Start));
    }

    private void Start()
    {
      
    }
}
