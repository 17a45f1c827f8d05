/*
 * Character that only blinks; its Start override never begins the tail sway.
 */
using UnityEngine;


public class CashdeskMamaController : BaseCharacterController
{
    protected override void Start()
    {
        StartBlink();
    }
}
