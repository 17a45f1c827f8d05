/*
 * Animates a fullscreen settings popup in and out with DOTween. OnShow fades in the background,
 * then scales up every listed button, then fades in the texts, and OnHide runs the same steps in
 * reverse. OnEnable first puts each element into its hidden state, so the show sequence always
 * starts from zero alpha and zero scale. OnEnable also chooses whether _authors4x3 or _authors16x9
 * is shown, based on the device aspect ratio. The button and text lists are serialized and can be
 * refilled from the children through an editor context menu.
 */
namespace ValtaRix.Modules.Popup.Popups.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using DG.Tweening;

    public class PopupSettings : PopupScreenFullscreen
    {
        [Space(10)]
        [Header("Popup settings")]
        [SerializeField] private Transform _authors4x3;
        [SerializeField] private Transform _authors16x9;
        [SerializeField] private List<Transform> _buttons;
        [SerializeField] private List<TMPro.TextMeshPro> _texts;
        /// <summary>
        /// Length of each animation step in seconds. Show takes three steps (0.75 s); hide takes
        /// three steps plus a 0.1 s pause (0.85 s).
        /// </summary>
        private const float _stepTime = 0.25f;

        protected override void OnShow(Action callback)
        {
            var sequence = DOTween.Sequence();

            // The button and text tweens are started from callbacks, so the sequence does not wait
            // for them. Each AppendInterval(_stepTime) after a callback holds the sequence for
            // exactly that tween's length before the next step starts.
            sequence
                .Append(
                    mainBG
                        .SetAlpha(1, _stepTime)
                        .SetEase(Ease.OutCubic)
                )
                .AppendCallback(
                    () =>
                    {
                        _buttons.ForEach(
                            obj => obj
                                .DOScale(Vector3.one, _stepTime)
                                .SetEase(Ease.OutCubic)
                        );
                    }
                )
                .AppendInterval(_stepTime)
                .AppendCallback(
                    () =>
                    {
                        _texts.ForEach(
                            obj => obj
                                .SetAlpha(1, _stepTime)
                                .SetEase(Ease.OutCubic)
                        );
                    }
                )
                .AppendInterval(_stepTime)
                .AppendCallback(() => callback?.Invoke())
                .Play();
        }

        protected override void OnHide(Action callback)
        {
            var sequence = DOTween.Sequence();

            sequence
                .AppendCallback(
                    () =>
                    {
                        _texts.ForEach(
                            obj => obj
                                .SetAlpha(0, _stepTime)
                                .SetEase(Ease.InCubic)
                        );
                    }
                )
                .AppendInterval(_stepTime)
                .AppendCallback(
                    () =>
                    {
                        _buttons.ForEach(
                            obj => obj
                                .DOScale(Vector3.zero, _stepTime)
                                .SetEase(Ease.InCubic)
                        );
                    }
                )
                .AppendInterval(_stepTime)
                .Append(
                    mainBG
                        .SetAlpha(0, _stepTime)
                        .SetEase(Ease.InCubic)
                )
                .AppendInterval(0.1f)
                .AppendCallback(() => callback?.Invoke())
                .Play();
        }

        private void OnEnable()
        {
            // Resets everything to its hidden state each time the object is enabled, so a reused
            // popup animates from the start again.
            mainBG.SetAlpha(0);
            _buttons.ForEach(obj => obj.localScale = Vector3.zero);
            _texts.ForEach(obj => obj.SetAlpha(0));

            // The two conditions are complementary, so exactly one layout is active. They compare
            // DeviceAspectRatio enum values, so the result depends on the order of that enum.
            _authors4x3.gameObject.SetActive(DeviceInfo.DeviceAspectRatio <= DeviceAspectRatio.ratio_4x3);
            _authors16x9.gameObject.SetActive(DeviceInfo.DeviceAspectRatio > DeviceAspectRatio.ratio_4x3);
        }

        [ContextMenu("Find all buttons and texts")]
        private void FindAllButtonsAndTexts()
        {
            // Includes inactive children and replaces any lists set in the Inspector. Each button
            // entry is the transform of a tk2dUIItem found below this object.
            _texts = GetComponentsInChildren<TMPro.TextMeshPro>(true).ToList();
            _buttons = GetComponentsInChildren<tk2dUIItem>(true).Select(obj => obj.transform).ToList();
        }
    }
}
