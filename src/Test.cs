/*
 * Coroutine that after two seconds starts and stops a stopwatch and logs the elapsed seconds, then
 * after one more second resets it and logs a second reading.
 */
using UnityEngine;
using System.Collections;

public class Test : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitForSeconds(2f);

        System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();

        watch.Start();
        watch.Stop();
        Debug.Log("String: " + watch.Elapsed.TotalSeconds.ToString());

        yield return new WaitForSeconds(1f);

        // Reset zeroes the first reading so the second log counts from zero.
        watch.Reset();

        watch.Start();

        watch.Stop();


        Debug.Log("Ticks: " + watch.Elapsed.TotalSeconds.ToString());
    }
}
