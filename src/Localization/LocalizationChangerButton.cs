/*
 * Button that switches the app to one fixed language and shows whether that language is current.
 * While enabled it listens to the controller's change event, recolours its sprite and toggles two
 * object groups. Pressing it asks the controller to change language unless its language is already
 * active.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.Serialization;

namespace Localization
{
    public class LocalizationChangerButton : AbstractButton
    {
        [Inject] private readonly ILocalizationController _localizationController;

        /// <summary>
        /// FormerlySerializedAs keeps values saved under the older field names when scenes load.
        /// </summary>
        [FormerlySerializedAs("localizationCode")]
        [SerializeField] protected string _localizationCode;
        [SerializeField] protected tk2dSprite _stateSprite;
        [SerializeField] protected List<GameObject> _activeStateObjects;
        [SerializeField] protected List<GameObject> _inativeStateObjects;

        [FormerlySerializedAs("activeColor")]
        [SerializeField] private Color32 _activeColor = new Color32(143, 202, 0, 255);
        [FormerlySerializedAs("inactiveColor")]
        [SerializeField] private Color32 _inactiveColor = new Color32(195, 201, 188, 255);

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribing and then syncing at once catches changes made while the button was
            // disabled, since no events reach it then.
            _localizationController.OnLocalizationChange += OnLocalizationChanged;
            OnLocalizationChanged(_localizationController.CurrentLanguageCode);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            _localizationController.OnLocalizationChange -= OnLocalizationChanged;
        }

        protected virtual void OnLocalizationChanged(string languageCode)
        {
            // Plain string equality, so "en" and "EN" count as different codes.
            bool isActive = languageCode == _localizationCode;

            // The sprite may be left unset.
            if (_stateSprite != null)
            {
                _stateSprite.color = isActive ? _activeColor : _inactiveColor;
            }

            _activeStateObjects.ForEach(a => a.SetActive(isActive));
            _inativeStateObjects.ForEach(a => a.SetActive(!isActive));
        }

        protected override void ButtonAction()
        {
            // Pressing the button for the already active language does nothing.
            if (_localizationCode == _localizationController.CurrentLanguageCode) return;

            _localizationController.LocalizationChange(_localizationCode);
        }
    }
}
