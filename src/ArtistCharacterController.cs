/*
 * Pairs each base character pose with a matching hand set, switching which hand sprites are
 * visible through SetAlpha.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ArtistCharacterController : BaseCharacterController
{
    [SerializeField]
    private List<tk2dSprite> _handBase = new List<tk2dSprite>();
    [SerializeField]
    private List<tk2dSprite> _handHappy = new List<tk2dSprite>();

    /// <summary>
    /// The base pose is applied first, then the hands are switched to the happy set.
    /// </summary>
    public override void StandHappy(bool needBase = true)
    {
        base.StandHappy(needBase);

        StandHappyHand();
    }

    public override void StandBase()
    {
        base.StandBase();

        StandBaseHand();
    }

    /// <summary>
    /// Happy hands go to alpha 1 and base hands to 0, so only one set stays visible.
    /// </summary>
    private void StandHappyHand()
    {
        _handBase.ForEach(a => a.SetAlpha(0f, 0.1f, null));
        _handHappy.ForEach(a => a.SetAlpha(1f, 0.1f, null));
    }

    private void StandBaseHand()
    {
        _handBase.ForEach(a => a.SetAlpha(1f, 0.1f, null));
        _handHappy.ForEach(a => a.SetAlpha(0f, 0.1f, null));
    }
}
