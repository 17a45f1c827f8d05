/*
 * Waves on its own forever. Each pass waits a random 3–5 s, waves, waits 3 s and starts a fresh
 * coroutine before ending, so waves begin 6–8 s apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MMKorzikCharacterController : BaseCharacterController
{
    protected override void Start()
    {
        base.Start();
        StartCoroutine(Greetings());
    }

    private IEnumerator Greetings()
    {
        yield return new WaitForSeconds(Random.Range(3f, 5f));
        //анимация махания рукой
        WaveHand();
        yield return new WaitForSeconds(3);
        StartCoroutine(Greetings());
    }
}
