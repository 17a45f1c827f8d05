/*
 * Turns off emission on this object's particle systems and all of their child systems in Awake.
 * One frame later it turns emission back on and restarts them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	private ParticleSystem[] systems;

	private void Awake()
	{
		this.systems = base.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in this.systems)
		{
			particleSystem.enableEmission = false;
		}
		base.StartCoroutine("WaitFrame");
	}

	private IEnumerator WaitFrame()
	{
		// Yielding null resumes on the next frame, so emission stays off for one full frame.
		yield return null;
		foreach (ParticleSystem particleSystem in this.systems)
		{
			particleSystem.enableEmission = true;
			particleSystem.Play(true);
		}
		yield break;
	}
}
