/*
 * Plays an endless sand animation. After a reset and a 0.5 s pause, it plays the sand frames,
 * turns the object to -180° over 0.4 s, plays the frames again and turns back. openMenu starts
 * this loop, and sandAnim steps through the sprite array.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
public class SandUI : MonoBehaviour {

	public SpriteRenderer sandSpriteRenderer;
	public Sprite[] sandSpriteArr;
	public Vector3 rotation;

	public void openMenu()
	{
		StartCoroutine (start ());
	}

	IEnumerator start () {

		sandSpriteRenderer.sprite = sandSpriteArr [0];

		// A zero duration snaps the rotation back at once, so each opening starts at 0°.
		transform.DOLocalRotate (Vector3.zero, 0f);
		sandSpriteRenderer.transform.localEulerAngles = Vector3.zero;

		yield return new WaitForSeconds (0.5f);

		while (true) {
			
			// Yielding the nested coroutine waits for every frame before rotating; 8 sprites take
			// about 0.8 s.
			yield return  StartCoroutine (sandAnim(true));
			rotation = new Vector3 (0, 0, -180);
			yield return transform.DOLocalRotate (rotation, 0.4f).SetEase(Ease.InQuad).WaitForCompletion ();
			// Copies the final angle to the sprite's own transform only after the tween completes.
			sandSpriteRenderer.transform.localEulerAngles = rotation;
			yield return  StartCoroutine (sandAnim(true));
			rotation = Vector3.zero;
			yield return transform.DOLocalRotate(rotation, 0.4f).SetEase(Ease.InQuad).WaitForCompletion();
			sandSpriteRenderer.transform.localEulerAngles = rotation;
		}
	}

	IEnumerator sandAnim(bool state){

		int i = 0;
		// Reverse playback starts at the last frame and stops after index 1, so frame 0 is not
		// shown.
		if (!state) {
			i = sandSpriteArr.Length - 1;
		}

		while((state == true && i < sandSpriteArr.Length) || (!state && i > 0)){

			sandSpriteRenderer.sprite = sandSpriteArr[i];

			if (!state) {
				i -= 1;
			} else {
				i += 1;
			}

			yield return new WaitForSeconds (0.1f);
		}

		// Yielding a plain value delays one more frame before the coroutine ends.
		yield return true;
	}
}
