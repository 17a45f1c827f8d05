/*
 * For each wave, hides a resting hand sprite and shows the waving one, then swaps them back in
 * EndingWave once the wave ends.
 */
using UnityEngine;
public class KorzikCharacterController : BaseCharacterController
{
    [SerializeField] private tk2dSprite unnecessaryHand;
    protected override void WavingHand()
    {
        unnecessaryHand.SetAlpha(0, 0.1f);
        waveHand.SetAlpha(1, 0.1f);
        base.WavingHand();
    }

    protected override void EndingWave()
    {
        unnecessaryHand.SetAlpha(1, 0.1f);
        waveHand.SetAlpha(0, 0.1f);
    }
}
