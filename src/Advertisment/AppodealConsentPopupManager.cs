/*
 * Consent popup with three groups of objects. Agree or Disagree hides the start page, shows the
 * matching follow-up page and records the choice. ClosePopup then invokes the agree or the
 * disagree callback supplied through Zenject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Advertisment
{
    public class AppodealConsentPopupManager : PopupScreenFullscreen
    {
        [SerializeField]
        private List<GameObject> _startPageObjs;
        [SerializeField] 
        private List<GameObject> _agreePageObjs;
        [SerializeField]
        private List<GameObject> _disagreePageObjs;

        private Action _onAgreeCallback;
        private Action _onDisagreeCallback;
        private bool _result;

        /// <summary>
        /// Zenject calls this injection method to provide both callbacks. AskForConsent passes them
        /// when it opens this popup.
        /// </summary>
        [Inject]
        private void SettingParams([Inject] Action onAgreeCallback,
                                    [Inject] Action onDisagreeCallback)
        {
            _onAgreeCallback = onAgreeCallback;
            _onDisagreeCallback = onDisagreeCallback;
        }

        public void AgreeButtonClick()
        {
            _result = true;
            _startPageObjs.ForEach(a => a.SetActive(false));
            _agreePageObjs.ForEach(a => a.SetActive(true));
        }

        public void DisagreeButtonClick()
        {
            _result = false;
            _startPageObjs.ForEach(a => a.SetActive(false));
            _disagreePageObjs.ForEach(a => a.SetActive(true));
        }

        /// <summary>
        /// _result starts as false, so closing before either button is pressed runs the disagree
        /// callback.
        /// </summary>
        public void ClosePopup()
        {
            if(_result)
                _onAgreeCallback?.Invoke();
            else
                _onDisagreeCallback?.Invoke();
        }
    }
}
