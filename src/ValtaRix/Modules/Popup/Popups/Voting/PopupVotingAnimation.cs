/*
 * Drives the visual switch from the rating view to the feedback view of the voting popup, and
 * toggles between the enabled and disabled send buttons. Start hides the feedback header and frame
 * by zero scale and plays the voice line; TransitToFeedback later scales them in.
 */
namespace ValtaRix.Modules.Popup.Popups.Voting
{
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;
    using Zenject;

    public class PopupVotingAnimation : MonoBehaviour
    {
        [Inject] private SoundManager _soundManager;

        [Space(10)] [Header("Rate")] [SerializeField]
        private List<Transform> _smiles;

        [SerializeField] private Transform _rateHeaderTXT;

        [Space(10)] [Header("Feedback")] [SerializeField]
        private Transform _feedbackHeaderTXT;
        [SerializeField] private Transform _feedbackFrame;
        [SerializeField] private Transform _sendButtonEnabled;
        [SerializeField] private Transform _sendButtonDisabled;

        [Space(10)]
        [Header("Sounds")]
        [SerializeField] private string VoiceLine = "v_d_rateGame1";

        private void Start()
        {
            _feedbackHeaderTXT.localScale = Vector3.zero;
            _feedbackFrame.localScale = Vector3.zero;
            _soundManager.PlaySfx(VoiceLine);
        }

        public void TransitToFeedback()
        {
            // The transition takes 1 s. The rate header and smiles shrink over 0.5 s, and the
            // interval makes the feedback header (with an OutBack overshoot) and the frame grow
            // only after they are gone.
            Sequence sequence = DOTween.Sequence();

            // The disabled variant is shown at once; ShowSendButton swaps it for the enabled one.
            _sendButtonDisabled.gameObject.SetActive(true);
            sequence
                .AppendCallback(() =>
                {
                    _rateHeaderTXT.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCubic);
                    _smiles.ForEach(obj => obj.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCubic));
                })
                .AppendInterval(0.5f)
                .AppendCallback(() =>
                {
                    _feedbackHeaderTXT.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                    _feedbackFrame.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
                })
                .Play();
        }

        public void ShowSendButton()
        {
            // The two send-button objects are kept opposite, so exactly one is active after either
            // call. SetActive is skipped when the state is already right.
            if (!_sendButtonEnabled.gameObject.activeSelf)
                _sendButtonEnabled.gameObject.SetActive(true);

            if (_sendButtonDisabled.gameObject.activeSelf)
                _sendButtonDisabled.gameObject.SetActive(false);
        }

        public void HideSendButton()
        {
            if (_sendButtonEnabled.gameObject.activeSelf)
                _sendButtonEnabled.gameObject.SetActive(false);

            if (!_sendButtonDisabled.gameObject.activeSelf)
                _sendButtonDisabled.gameObject.SetActive(true);
        }
    }
}
