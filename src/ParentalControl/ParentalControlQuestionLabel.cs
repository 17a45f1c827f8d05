/*
 * Shows the gate's current question in a text label, filling it on Start and again after each
 * failed attempt.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace ParentalControl
{
    public class ParentalControlQuestionLabel : MonoBehaviour
    {
        [Inject] private readonly IParentalControl _parentalControl;

        [SerializeField] private TMP_Text _label;

        private void OnEnable()
        {
            _parentalControl.OnParentalControlResult += ParentalControlResultHandler;
        }

        private void OnDisable()
        {
            _parentalControl.OnParentalControlResult -= ParentalControlResultHandler;
        }

        /// <summary>
        /// The first fill waits for Start, after injection has set the controller.
        /// </summary>
        private void Start()
        {
            RefreshLabel();
        }

        private void RefreshLabel()
        {
            _label.text = _parentalControl.Question;
        }

        private void ParentalControlResultHandler(bool result)
        {
            // Only a failure draws a new sequence, so a success leaves the text unchanged.
            if (result == false)
            {
                RefreshLabel();
            }
        }
    }
}
