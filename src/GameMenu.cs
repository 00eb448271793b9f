/*
 * Runs the in-game question screen. OnFingerUp routes taps to Game methods. open parses the level
 * number from a name such as "level-5" and, unless replaying, waits for Game.cacheLoadPicture;
 * openProggres then closes the level list and calls Game.startGame. close calls Game.valueReset.
 * menuState and menuStateAll toggle the panels for the three question types, and the isAnswer flag
 * gates answer input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class GameMenu : MenuTop
{
    public static GameMenu Instance;

    public GameObject letterPrefab;

    public GameObject fillMenuGO;
    public GameObject choiceMenuGO;
    public GameObject trueFalseMenuGO;

    public SpriteRenderer[] starSpriteRendererArr;
    public SpriteRenderer[] healthSpriteRendererArr;

    public UnityEngine.UI.Image questionUIImage;

    public TextMeshPro timeTextMeshPro;
    public TextMeshPro moneyTextMeshPro;
    public TextMeshPro questionTextMeshPro;
    public TextMeshPro questionSubTextMeshPro;

    public TextMeshPro fillPassTextMeshPro;
    public TextMeshPro fillBuyLetterTextMeshPro;
    public TextMeshPro fillDeleteLetterTextMeshPro;

    public TextMeshPro choicePassTextMeshPro;
    public TextMeshPro choiceDelete2OptionTextMeshPro;

    public TextMeshPro trueFalsePassTextMeshPro;

    public SpriteRenderer videoFillBuyLetterSpriteRenderer;
    public SpriteRenderer videoFillDeleteLetterSpriteRenderer;
    public SpriteRenderer videoChoiceDelete2OptionSpriteRenderer;

    public SpriteRenderer questionWrongSpriteRenderer;
    public SpriteRenderer levelCompleteSpriteRenderer;

    public SpriteRenderer[] trueFalseSpriteRendererArr;

    public TextMeshPro[] choiceOptionTextMeshProArr;
    public SpriteRenderer[] choiceOptionSpriteRendererArr;

    public TMPro.TextMeshProUGUI answerBackTextMeshPro,answerTextMeshPro;
    public TextMeshPro scoreTextMeshPro;

    public TextMeshPro debugAnswerTextMeshPro;

    public ParticleSystem starParticle;
    public ParticleSystem timeoutParticle;
    public ParticleSystem gainGoldParticle;
    public ParticleSystem[] newQuestionParticleArr;
    public ParticleSystem passThisLevelParticle;
    public ParticleSystem gameoverParticle;
    public ParticleSystem trueAnswerParticle;
    public ParticleSystem wonStarParticle;
    public ParticleSystem wrongAnswerParticle;
    public ParticleSystem healthLoseParticle;
    public ParticleSystem deleteLetterParticle;
    public ParticleSystem buyLetterParticle;
    public ParticleSystem[] deleteOptions2ParticleArr;

    public Animator wrongAnswerCharAnimator;
    public Animator trueAnswerCharAnimator;

    public bool isAnswer;
    public bool isGameStart;

    /// <summary>
    /// Instance is assigned before the object hides itself, so open can find and reactivate it
    /// later.
    /// </summary>
    void Awake()
    {
        Instance = this;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Branch order matters: buy_letter_btn, delete_letter_btn and delete_2_option_btn contain
    /// "letter" or "option", so they are matched by exact name before the Contains checks could
    /// treat them as answer taps. Answer taps are ignored while isAnswer is false.
    /// </summary>
    void OnFingerUp(FingerUpEvent e)
    {
        if(e.Selection)
        {
            if(isOpen)
            {
                if(e.Selection.name == "game_back_btn")
                {
                    close(8.5f);

                    Game.Instance.closeGame();
                    LevelMenu.Instance.open();
                }

                else if(e.Selection.name == "pass_question_btn")
                {
                    // The pass starts only when Game reports enough money for PassQuestionPrice.
                    if(Game.Instance.isMoney(Game.Instance.PassQuestionPrice))
                    {
                        StartCoroutine(Game.Instance.passQuestion(false, true, false, 0));
                    }
                }

                else if(e.Selection.name == "buy_letter_btn")
                {
                    Game.Instance.buyLetter();
                }

                else if(e.Selection.name == "delete_letter_btn")
                {
                    Game.Instance.deleteLetter();
                }

                else if(e.Selection.name == "delete_2_option_btn")
                {
                    Game.Instance.delete2option();
                }

                else if(isAnswer && e.Selection.name.Contains("option"))
                {
                    Game.Instance.optionButton(e.Selection.name);
                }

                else if(isAnswer && e.Selection.name.Contains("letter"))
                {
                    Game.Instance.letterButton(e.Selection.name);
                }

                else if(isAnswer && (e.Selection.name == "false_0_btn" || e.Selection.name == "true_1_btn"))
                {
                    Game.Instance.trueFalseButton(e.Selection.name);
                }
            }
        }
    }

    /// <summary>
    /// buttonName "level-5" splits so that keep[1] = "5". A name without a dash, or a call while
    /// isGameStart is already true, does nothing beyond valueReset, which runs first either way. A
    /// non-numeric second part makes int.Parse throw.
    /// </summary>
    public void open(string buttonName,bool isReplay)
    {
        string[] keep = buttonName.Split('-');

        valueReset();

        if(!isGameStart && keep.Length > 1)
        {
            isGameStart = true;

            // The object is activated before any StartCoroutine call, since Unity cannot start
            // coroutines on an inactive object.
            gameObject.SetActive(true);

            if(isReplay)
            {
                StartCoroutine(openProggres(int.Parse(keep[1]),0f));
            }
            else
            {
                // When the load reports a picture, the popup hide and the game start share the 0.7
                // second delay; otherwise the game opens at once.
                StartCoroutine(Game.Instance.cacheLoadPicture(int.Parse(keep[1]),(_isPicture) =>
                {
                    if(_isPicture)
                    {
                        StartCoroutine(PopUpMenu.Instance.hide(0.7f));

                        StartCoroutine(openProggres(int.Parse(keep[1]),0.7f));
                    }
                    else
                    {
                        StartCoroutine(openProggres(int.Parse(keep[1]),0f));
                    }
                }));
            }

        }
    }

    IEnumerator openProggres(int level,float wait)
    {
        yield return new WaitForSeconds(wait);

        GlobalMenu.Instance.buttonStateCollider(true);


        LevelMenu.Instance.close(-8.5f);

        base.open();

        Game.Instance.startGame(level);
    }

    /// <summary>
    /// Closing also resets Game's state through Game.valueReset, after the base menu close.
    /// </summary>
    public override void close(float x)
    {
        base.close(x);

        Game.Instance.valueReset();
    }

    /// <summary>
    /// Question types arrive as strings: "1" is true/false, "2" is fill-in and "3" is multiple
    /// choice. Any other value changes nothing.
    /// </summary>
    public void menuState(string questionType,bool state)
    {
        if(questionType == "3")
        {
            choiceMenuGO.SetActive(state);
        }

        else if(questionType == "2")
        {
            fillMenuGO.SetActive(state);
        }

        else if(questionType == "1")
        {
            trueFalseMenuGO.SetActive(state);
        }
    }

    public void menuStateAll(bool state)
    {
        choiceMenuGO.SetActive(state);
        fillMenuGO.SetActive(state);
        trueFalseMenuGO.SetActive(state);
    }

    /// <summary>
    /// Stars become fully transparent white and all texts are cleared. The star line needs at least
    /// three entries in starSpriteRendererArr.
    /// </summary>
    void valueReset()
    {
        starSpriteRendererArr[2].color = starSpriteRendererArr[1].color = starSpriteRendererArr[0].color = new Color(1,1,1,0);

        questionTextMeshPro.text = string.Empty;

        timeTextMeshPro.text = string.Empty;

        moneyTextMeshPro.text = "0";

        foreach(TextMeshPro keepTextMeshPro in choiceOptionTextMeshProArr)
        {
            keepTextMeshPro.text = string.Empty;
        }

        answerBackTextMeshPro.text = string.Empty;
        answerTextMeshPro.text = string.Empty;
    }
}
