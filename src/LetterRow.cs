/*
 * Sets a letter tile's sprite from the character at index 7 of its object name, mapped through
 * alfabeDic.
 */
using UnityEngine;

public class LetterRow : MonoBehaviour {
    public SpriteRenderer letterSpriteRenderer;

    char ch;

    public void start()
    {
        ch = name[7];

        letterSpriteRenderer.sprite = Game.Instance.alfabeSpriteList[int.Parse(Game.Instance.alfabeDic[ch.ToString()])];
    }
}
