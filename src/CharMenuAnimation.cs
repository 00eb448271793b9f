/*
 * Shows one of four character sets for the current menu selection. For selections 0 and 1 it also
 * keeps a character popping up and down at random intervals using DOTween tweens. start() is the
 * entry point, and charState and startAnim both read the shared index field to decide which
 * objects to toggle and animate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CharMenuAnimation : MonoBehaviour {
	public GameObject handGO;
	public GameObject luffyGO;
	public GameObject narutoGO;
	public GameObject colosalGO;
	public GameObject rkuyGO;

	/// <summary>
	/// Defaults to 0, so the first start() call hides hand and luffy before it shows the new set.
	/// </summary>
	int index;

	/// <summary>
	/// Stops the previous pop-up loop and hides the objects of the previous index before showing
	/// the new one, so only one character set stays active.
	/// </summary>
	public void start(int indexLoc)
	{
		StopAllCoroutines();
		charState(false);
		index = indexLoc;
		charState(true);
	}

	void charState(bool state)
	{
		// Only 0 and 1 run the pop-up coroutine; values outside 0–3 toggle nothing.
		switch (index) {
		case 0:
			handGO.SetActive (state);
			luffyGO.SetActive (state);
			StartCoroutine(startAnim(state));
			break;
		case 1:
			handGO.SetActive(state);
			narutoGO.SetActive(state);
			StartCoroutine(startAnim(state));
			break;
		case 2:
			colosalGO.SetActive (state);
			break;
		case 3:
			rkuyGO.SetActive (state);
			break;
	}
	}

	IEnumerator startAnim(bool state)
	{
		// With state false the loop never runs, so the coroutine started while hiding ends at
		// once; the running loop ends through StopAllCoroutines in start().
		while (state == true && (index == 0 || index == 1)) {
			yield return new WaitForSeconds (4f);
			switch (index) {
			case 0:
				// One cycle: if the random value is 1.0, the idle time is 4 + 1.0 + 1 = 6 s. Then
				// comes a 0.3 s rise, a hold of 0.5–1 s counted from the start of the rise (the
				// tween is not awaited), and a 0.3 s drop.
				yield return new WaitForSeconds (UnityEngine.Random.Range (0.3f, 3f) + 1f);
				luffyGO.transform.DOLocalMoveY (1.2f, 0.3f).SetEase (Ease.InSine);
				yield return new WaitForSeconds (UnityEngine.Random.Range (0.5f, 1f));
				luffyGO.transform.DOLocalMoveY (-0.17f, 0.3f).SetEase (Ease.InSine);
				break;
			case 1:
				yield return new WaitForSeconds (UnityEngine.Random.Range (0.3f, 3f) + 1f);
				// Unlike case 0, these tweens use DOTween's default ease.
				narutoGO.transform.DOLocalMoveY (1.4f, 0.3f);
				yield return new WaitForSeconds (UnityEngine.Random.Range (0.5f, 1f));
				narutoGO.transform.DOLocalMoveY (-0.1f, 0.3f);
				break;

			}
		}
	}
}
