using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;

public class MenuTop : MonoBehaviour {
	public bool isOpen;

	//slides in, then registers the buttons
	public virtual void open(){
		gameObject.SetActive(true);
		transform.DOKill(false);
		transform.DOLocalMoveX(0, 0.5f).OnComplete(() => {
			isOpen = true;
			GlobalMenu.Instance.buttonReflesh();
		});
	}
	//slides out to x, then hides
	public virtual void close(float x){
		isOpen = false;
		GlobalMenu.Instance.closeKill();
		transform.DOKill(false);
		transform.DOLocalMoveX(x, 0.5f).OnComplete(() => {
			gameObject.SetActive(false);
		});
	}
	//counts from start to start + increment in about a second
	public IEnumerator textInc(TextMeshPro textMeshPro, int start, int increment){
		float time = 0;
		while(time < 1){
			time += Time.deltaTime;
			textMeshPro.text = (start + Mathf.RoundToInt(increment * Mathf.Min(time, 1))).ToString();
			yield return null;
		}
	}
}
