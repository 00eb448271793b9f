/*
 * On enable, stops emission on this object's particle systems and its active children's, waits one
 * frame, then restores emission and restarts them.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	ParticleSystem[] systems;

	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();

		foreach(ParticleSystem item in systems)
		{
			item.enableEmission = false;
		}

		StartCoroutine("WaitFrame");

	}

	IEnumerator WaitFrame()
	{
		yield return null;

		foreach(ParticleSystem item in systems)
		{
			item.enableEmission = true;
			item.Play(true);
		}
	}
}
