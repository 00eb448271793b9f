/*
 * A popup kept as a static singleton that starts hidden. show sets the text and shows the retry
 * button only for type "try", hide is a coroutine that waits and then deactivates the popup, and a
 * retry tap reloads scene 0.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class PopUpMenu : MonoBehaviour {
	public static PopUpMenu Instance;
	public TextMeshPro popupTextMeshPro;
	public GameObject tryButtonGO;

	void Awake(){
		Instance = this;
		gameObject.SetActive(false);
	}
	//type "try" shows the retry button, "loading" none
	public void show(string type, string text){
		gameObject.SetActive(true);
		popupTextMeshPro.text = text;
		tryButtonGO.SetActive(type == "try");
		GlobalMenu.Instance.buttonReflesh();
	}
	public IEnumerator hide(float wait){
		yield return new WaitForSeconds(wait);
		gameObject.SetActive(false);
	}
	void OnFingerUp(FingerUpEvent e){
		if(e.Selection && e.Selection.name == "popup_try_btn"){
			Application.LoadLevel(0);
		}
	}
}
