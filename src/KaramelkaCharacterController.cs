/*
 * Character that never waves: the empty override makes WaveHand do nothing.
 */
using UnityEngine;
public class KaramelkaCharacterController : BaseCharacterController
{
    protected override void WavingHand()
    {
    }
}
