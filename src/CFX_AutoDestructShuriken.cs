/*
 * Each time the object is enabled, polls its particle system and either deactivates or destroys
 * the object once no particles remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	private void OnEnable()
	{
		base.StartCoroutine("CheckIfAlive");
	}

	private IEnumerator CheckIfAlive()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			// IsAlive(true) also checks child systems, so the object is only removed after every
			// child has finished.
			if (!base.GetComponent<ParticleSystem>().IsAlive(true))
			{
				if (this.OnlyDeactivate)
				{
					base.gameObject.SetActive(false);
				}
				else
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
				break;
			}
		}
		yield break;
	}
}
