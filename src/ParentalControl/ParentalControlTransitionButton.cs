/*
 * Button that completes a gated action. It starts locked, unlocks when the gate reports success
 * and locks again on failure. Pressing it runs the transition stored by ControlTransition and
 * closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ParentalControl
{
    public class ParentalControlTransitionButton : AbstractButton
    {
        [Inject] private readonly NumericParentalControl _parentalControl;
        [Inject] private readonly PopupManager _popupManager;
        
        [SerializeField] private List<GameObject> _unlockedObjects;
        [SerializeField] private List<GameObject> _lockedObjects;

        private void OnEnable()
        {
            base.OnEnable();
            _parentalControl.OnParentalControlResult += ParentalControlResultHandler;
        }

        private void OnDisable()
        {
            base.OnDisable();
            _parentalControl.OnParentalControlResult -= ParentalControlResultHandler;
        }

        private void Start()
        {
            Refresh(false);
        }

        protected override void ButtonAction()
        {
            // Transition is null if ControlTransition never ran, and then only the popup closes.
            _parentalControl.Transition?.Invoke();
            _popupManager.ClosePopup();
        }

        private void ParentalControlResultHandler(bool result)
        {
            Refresh(result);
        }

        private void Refresh(bool state)
        {
            // The collider follows the state, so the button can be pressed only while unlocked.
            Collider.enabled = state;
            
            _unlockedObjects.ForEach(a => a.SetActive(state));
            _lockedObjects.ForEach(a => a.SetActive(!state));
        }
    }
}
