/*
 * Parental gate that asks for three digits in a set order. A sequence is drawn at construction,
 * and Question spells it out through localized digit words. Each PickNumber call appends a pick
 * until three are collected, then compares them in order, raises OnParentalControlResult and, on
 * failure, draws a new sequence. ControlTransition stores the action to run once the gate is
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using Localization;

public class NumericParentalControl : IParentalControl
{
    [Inject] private readonly ILocalizationController _localizationController;
    [Inject] private readonly IContentService _contentService;

    /// <summary>
    /// The empty default handler keeps Invoke from running on a null delegate.
    /// </summary>
    public event Action<bool> OnParentalControlResult = result => { };
    private List<int> _originalSequence = new List<int>();
    private List<int> _userSequence = new List<int>();

    public NumericParentalControl()
    {
        _originalSequence = GetNewSequence();
    }

    public Action Transition { get; private set; }
    /// <summary>
    /// Evaluated on each read, so after a failure it already describes the new sequence; keys take
    /// the form Popup.ParentalControl.N for digit N.
    /// </summary>
    public string Question => $"{_localizationController.GetText($"Popup.ParentalControl.{_originalSequence[0]}")}, {_localizationController.GetText($"Popup.ParentalControl.{_originalSequence[1]}")}, {_localizationController.GetText($"Popup.ParentalControl.{_originalSequence[2]}")}";

    private List<int> GetNewSequence()
    {
        // The three values are drawn from this list of the digits 0 to 9 via RemoveRandomItem.
        List<int> placeholders = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        return new List<int>
        {
            placeholders.RemoveRandomItem(),
            placeholders.RemoveRandomItem(),
            placeholders.RemoveRandomItem()
        };
    }

    public void ControlTransition(Action transition, Action parentalControl)
    {
        Transition = transition;
        // parentalControl runs at once, while transition waits in Transition for a caller to run
        // it.
        parentalControl?.Invoke();
    }

    public void PickNumber(int number)
    {
        _userSequence.Add(number);
        
        if(_userSequence.Count < 3) return;
        
        // Order matters: with target 4,7,1, the picks 4,1,7 fail at the second position.
        if (Compare())
        {
            // On success the target sequence is kept; only the picks are reset.
            _userSequence.Clear();
            OnParentalControlResult.Invoke(true);
        }
        else
        {
            _originalSequence = GetNewSequence();
            _userSequence.Clear();
            
            OnParentalControlResult.Invoke(false);
        }
    }

    private bool Compare()
    {
        for (int i = 0; i < _originalSequence.Count; i++)
        {
            if (_originalSequence[i] != _userSequence[i]) return false;
        }

        return true;
    }
}
