/*
 * One digit key of the numeric gate. Pressing it locks the key, shows its picked look and passes
 * its digit to NumericParentalControl. A failed result unlocks and resets every key, and a success
 * leaves them locked.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ParentalControl
{
    public class NumericParentalControlButton : AbstractButton
    {
        [Inject] private readonly NumericParentalControl _parentalControl;
        
        [SerializeField] private List<GameObject> _unpickedObjects;
        [SerializeField] private List<GameObject> _pickedObjects;
        
        [SerializeField] private int _number;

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

        protected override void ButtonAction()
        {
            // Locking the collider stops the same key from being picked twice in one attempt.
            Collider.enabled = false;
            // Refresh runs before PickNumber because the third pick raises the result within that
            // call; in reverse order, a failed attempt would leave this key showing as picked.
            Refresh(true);
            _parentalControl.PickNumber(_number);
        }

        private void ParentalControlResultHandler(bool result)
        {
            if (result == false)
            {
                Collider.enabled = true;
                Refresh(false);
            }
            else
            {
                Collider.enabled = false;
            }
        }

        private void Refresh(bool state)
        {
            _unpickedObjects.ForEach(a => a.SetActive(!state));
            _pickedObjects.ForEach(a => a.SetActive(state));
        }
    }
}
