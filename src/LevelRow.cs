/*
 * Drives one level button in the level list. start records the resting position and hides the
 * stars, and after 0.05 seconds startAnim slides the row in from x 10 or -10, depending on
 * LevelMenu.direction, with a punch scale that ends shrunk to 0.4. A row is unlocked when
 * PlayerPrefs holds a key equal to its object name or when it is the active level. The stored
 * value under that key sets how many stars show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class LevelRow : MonoBehaviour {
    public TextMeshPro numberTextMeshPro;
    public SpriteRenderer levelSpriteRenderer;
    public GameObject starParentGO;
    public SpriteRenderer[] starSpriteRendererArr;
    public Collider2D meCollider2D;

    public int index;
    bool isActive;
    Vector3 firstPos;

    public void start(bool isActiveLoc)
    {
        isActive = isActiveLoc;

        for(int a = 0;a < starSpriteRendererArr.Length;a++)
        {
            starSpriteRendererArr[a].DOFade(0,0);
        }

        // Captured before startAnim moves the row off screen, so the slide has a target to return
        // to.
        firstPos = transform.localPosition;

        Invoke("startAnim",0.05f);
    }

    void startAnim()
    {
        transform.DOPunchScale(Vector3.one * 0.02f,0.65f,10,1).SetDelay(Random.Range(0.1f,0.2f)).OnComplete(onComplete);

        if(LevelMenu.Instance.direction == '+')
            transform.localPosition = new Vector3(10f,0,0);
        else
            transform.localPosition = new Vector3(-10f,0,0);

        transform.DOLocalMove(firstPos,0.4f);

        if(PlayerPrefs.HasKey(name) || isActive)
            active();
        else
            inActive();
    }

    void onComplete()
    {
        transform.DOScale(Vector3.one * 0.4f,0.2f);
    }

    void active()
    {
        tag = "button";

        // The active level gets the entry animation, which writes the number when it ends; other
        // unlocked rows show the number at once.
        if(isActive)
            StartCoroutine(activeLevelAnim());
        else
            writeIndex();

        starParentGO.SetActive(true);
        meCollider2D.enabled = true;
        levelSpriteRenderer.sprite = LevelMenu.Instance.levelActiveSprite;

        for(int a = 0;a < PlayerPrefs.GetInt(name);a++)
        {
            starSpriteRendererArr[a].DOFade(1,0);
        }
    }

    void inActive()
    {
        tag = "Untagged";
        meCollider2D.enabled = false;
        levelSpriteRenderer.sprite = LevelMenu.Instance.levelInactiveSprite;
        numberTextMeshPro.gameObject.SetActive(false);
    }

    void writeIndex()
    {
        numberTextMeshPro.text = index.ToString();
        numberTextMeshPro.gameObject.SetActive(true);
    }

    public IEnumerator activeLevelAnim()
    {
        if(isActive)
        {
            numberTextMeshPro.DOFade(0,0);

            yield return new WaitForSeconds(0.1f);

            // The shared particle is moved onto this row at z -5 for 0.3 seconds, then handed back
            // to the row's grandparent.
            LevelMenu.Instance.levelEnterParticle.gameObject.transform.parent = transform;
            LevelMenu.Instance.levelEnterParticle.gameObject.transform.position = new Vector3(transform.position.x,transform.position.y,-5f);
            LevelMenu.Instance.levelEnterParticle.Play();

            yield return new WaitForSeconds(0.3f);

            LevelMenu.Instance.levelEnterParticle.Stop();
            LevelMenu.Instance.levelEnterParticle.gameObject.transform.parent = gameObject.transform.parent.parent;

            numberTextMeshPro.DOFade(1,0.45f);

            writeIndex();
        }
    }
}
