using UnityEngine;
using Zenject;

namespace ValtaRix.Games.UnlockShelf
{
    /// <summary>
    /// Each tap is reported to the unlock-shelf controller.
    /// </summary>
    public class Ice : AbstractButton
    {
        [Inject] 
        private readonly UnlockShelfController _unlockShelfController;
        
        protected override void ButtonAction()
        {
            _unlockShelfController.RegisterIceClick();
        }
    }
}
