/*
 * Loading screen that loads the "game" scene asynchronously and updates a percent label and a
 * progress bar each frame.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;

public class GameLoader : MonoBehaviour {

    public TextMeshPro counterTextMeshPro;

    public GameObject barGO;

    void Awake()
    {
        Application.targetFrameRate = 57;
        Screen.SetResolution(768, 1366, true);
    }

	void Start () {
        StartCoroutine(loadAsync("game"));	
	}

    IEnumerator loadAsync(string levelName)
    {
        AsyncOperation operation = Application.LoadLevelAsync(levelName);
        while (!operation.isDone)
        {
            yield return operation.isDone;
            // Progress holds at 0.9 until the scene activates, so this scales it to 0–100; the bar
            // moves from x = -6.4 at 0 to x = 0 at 100.
            float rate = 100 * operation.progress / 0.9f;
            counterTextMeshPro.text = "%" + rate.ToString("00");
            barGO.transform.localPosition = new Vector3(-1 * (6.4f - 0.064f * rate), 0.027f, 0);
        }
    }
}
