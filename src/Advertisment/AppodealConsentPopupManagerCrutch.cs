/*
 * Shows a consent popup whose agree or disagree button swaps the start page for a matching result
 * page and records the choice. The two callbacks are supplied through Zenject injection. Closing
 * the popup later runs the callback that matches the recorded choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Advertisment
{
    public class AppodealConsentPopupManagerCrutch : PopupScreenFullscreen
    {
        [SerializeField]
        private List<GameObject> _startPageObjs;
        [SerializeField]
        private List<GameObject> _agreePageObjs;
        [SerializeField]
        private List<GameObject> _disagreePageObjs;

        public Action _onAgreeCallback;
        public Action _onDisagreeCallback;

        private bool _result;

        [Inject]
        private void SettingParams([Inject] Action onAgreeCallback, [Inject] Action onDisagreeCallback)
        {
            _onAgreeCallback = onAgreeCallback;
            _onDisagreeCallback = onDisagreeCallback;
        }

        /// <summary>
        /// Hides every start-page object and shows the agree page; the stored flag is only read
        /// later in ClosePopup.
        /// </summary>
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
        /// If neither button was clicked, _result keeps its default of false, so the disagree
        /// callback runs. A null callback is skipped.
        /// </summary>
        public void ClosePopup()
        {
            if (_result)
            {
                if(_onAgreeCallback != null)
                    _onAgreeCallback.Invoke();
            }
            else
            {
                if (_onDisagreeCallback != null)
                    _onDisagreeCallback.Invoke();
            }
        }
    }
}
