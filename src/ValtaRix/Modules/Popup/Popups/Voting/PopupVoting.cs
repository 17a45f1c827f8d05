/*
 * Rating popup. The player picks one of the stars: a low pick switches to a feedback form whose
 * text can be mailed, and a high pick leads to RateNow after an internet check. Either successful
 * path sets userVotingSuccess and VoteRequestSuccess, then closes the popup through PopupManager
 * after 0.1 s. Until then, a close request asks for confirmation in a system dialog. OnEnable and
 * OnDisable add and remove the star and text handlers, and a callback injected by Zenject runs
 * after the popup has hidden.
 */
namespace ValtaRix.Modules.Popup.Popups.Voting
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Zenject;
    using SmartLocalization;

    public class PopupVoting : PopupScreenWindowWithCloseConfirmation
    {
        [Inject] private PopupManager _popupManager;

        [Inject] private VotePopupRequestChecker _voteRequestChecker;
        [Inject] private FeedbackController _feedbackController;
        [Inject] private AppTimerCounterReporter _appTimerCounterReporter;
        [Inject] private RateController _rateController;
        [Inject] private IInternetConnection _internetConnection;
        [Inject] private ISystemDialogService _dialogService;

        [SerializeField] private PopupVotingAnimation _popupAnim;
        [SerializeField] private TextMeshProInput input;
        [SerializeField] private List<GameObject> filledStars;
        [SerializeField] private List<tk2dUIItem> stars;

        private Action _closeCallback;

        private int starsCount;
        private bool userVotingSuccess;

        [Inject]
        private void SetCloseCallback(Action callback)
        {
            _closeCallback = callback;
        }

        public override void AskToClosePopup(Action OnSuccess, Action OnFailed)
        {
            // Once the vote or the feedback went through, closing needs no confirmation.
            if (userVotingSuccess)
            {
                OnSuccess?.Invoke();
                return;
            }

            // No maps to OnFailed and Yes maps to OnSuccess. OnFailed is also passed as the
            // dialog's last argument.
            MobileSystemDialog closeMobileSystemDialog = new MobileSystemDialog(
                LanguageManager.Instance.GetTextValue("Common.Allert.Attention"),
                LanguageManager.Instance.GetTextValue("Popup.Rate.CloseWarning"),
                new List<MobileSystemDialogButton>()
                {
                    new MobileSystemDialogButton(
                        LanguageManager.Instance.GetTextValue("Popup.Rate.CloseWarning.NoButton"),
                        OnFailed),
                    new MobileSystemDialogButton(
                        LanguageManager.Instance.GetTextValue("Popup.Rate.CloseWarning.YesButton"),
                        OnSuccess)
                },
                OnFailed);

            _dialogService.Show(closeMobileSystemDialog);
        }

        protected override void OnHide(Action callback)
        {
            // The injected close callback runs after the caller's own callback, once the base hide
            // finishes.
            base.OnHide(() =>
            {
                callback?.Invoke();
                _closeCallback?.Invoke();
            });
        }

        private void OnVotingTextChanged(string inputText)
        {
            // The send button is shown enabled only while the input holds text.
            if (string.IsNullOrEmpty(inputText))
                _popupAnim.HideSendButton();

            else
                _popupAnim.ShowSendButton();
        }

        private void SendButtonPressed()
        {
            // OpenMail runs only if the connection check passes.
            _internetConnection.CheckConnection(OpenMail, null, LostInternetMessage.transition);
        }

        private void OpenMail()
        {
            userVotingSuccess = true;
            _voteRequestChecker.VoteRequestSuccess = true;
            MailTransition();
            // Invoke looks the method up by name, so this string must match RealHide exactly.
            Invoke("RealHide",0.1f);
        }

        private void MailTransition()
        {
            _feedbackController.OpenMailTemplate("support@studio.example",
                _feedbackController.GetRateFeedbackSubject(),
                _feedbackController.GetFeedbackBody(input.Text));
        }

        private void StarPressed(tk2dUIItem item)
        {
            // Stars are numbered from 1 by list position: the third item gives 3 and logs
            // "3_smile". An item not in the list gives 0.
            starsCount = stars.IndexOf(item) + 1;
            AnalyticsController.LogEventToAppMetrica("Vote", new List<string>() {starsCount.ToString() + "_smile" });
            _appTimerCounterReporter.ReportRatePopupRated(starsCount);

            // Only the filled star at index starsCount - 1 is shown, not every star up to it; for
            // 3, index 2 is active and all others are inactive. SetActive is called only where the
            // state changes.
            for (int i = 0; i < filledStars.Count; i++)
            {
                if (filledStars[i].activeSelf != (i == starsCount - 1))
                    filledStars[i].SetActive(i == starsCount - 1);
            }


            // Ratings 1 to 3 go to the feedback form. Ratings 4 and above go to rating after a
            // successful connection check and a 0.2 s delay.
            if (starsCount <= 3)
                _popupAnim.TransitToFeedback();

            else
                _internetConnection.CheckConnection(() =>
                {
                    Invoke(nameof(VotingTransition), 0.2f);
                }, null, LostInternetMessage.transition);
        }

        private void VotingTransition()
        {
            userVotingSuccess = true;
            _voteRequestChecker.VoteRequestSuccess = true;
            _rateController.RateNow();
            Invoke("RealHide", 0.1f);
        }

        private void RealHide()
        {
            _popupManager.ClosePopup(null);
        }

        private void OnEnable()
        {
            // Each enable resets the filled stars and reports a show. The handlers added here are
            // removed in OnDisable, so re-enabling does not add them twice.
            filledStars.ForEach(star => star.SetActive(false));
            input.OnTextChanged += OnVotingTextChanged;
            stars.ForEach(star => star.OnClickUIItem += StarPressed);
            _appTimerCounterReporter.ReportRatePopupShowed();
        }

        private void OnDisable()
        {
            input.OnTextChanged -= OnVotingTextChanged;
            stars.ForEach(star => star.OnClickUIItem -= StarPressed);
        }
    }
}
