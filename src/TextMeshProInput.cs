/*
 * Shows the listener's text by writing it into a TextMeshPro component.
 */
using TMPro;
using UnityEngine;


    public class TextMeshProInput : AbstactTextInputListener
    {
        [SerializeField]
        private TextMeshPro _inputField;

        protected override void SetText(string text)
        {
            _inputField.text = text;
        }
    }
