/*
 * Runs the end-of-level screen for a loss or a win. open sets stars, buttons, score and reward
 * counters for the result, shows the banner if its object is active and schedules adsInsterstitial
 * one second later. OnFingerUp routes taps to other menus, and close hides the banner.
 * insterstitialCount is read by the video-offer check in open and advanced by adsInsterstitial.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class EndGameMenu : MenuTop {
    public static EndGameMenu Instance;

    public ParticleSystem gainGoldParticle;
    public ParticleSystem gameoverParticle;

    public SpriteRenderer gameOverImgSpriteRenderer;
    public SpriteRenderer[] starSpriteRenderer;

    public TextMeshPro scoreTextMeshPro;
    public TextMeshPro gainMoneyTextMeshPro;

    public GameObject nextButtonGO;
    public GameObject moneyScoreGroupGO;
    public GameObject otherBtnGroupGO;

    public Sprite[] spriteImgArr;

    public GameObject videoMoneyGO;

	int insterstitialCount;

   Vector3[] firstVector3Arr = {
        new Vector3(0,3,0),
        new Vector3(-3,0.8f,0),
        new Vector3(3,0.8f,0),
   };

    Vector3[] endVector3Arr = {
        new Vector3(0,0,0),
        new Vector3(-1.24f,-0.33f,0),
        new Vector3(1.24f,-0.33f,0),
   };

	void Awake()
    {
        Instance = this;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Taps act only while a selection exists and the menu is open, and each branch is chosen by
    /// the selected object's name. Next opens the following level with isReplay false. Replay
    /// reopens the current level with isReplay true, which makes GameMenu.open skip the picture
    /// cache step. The shop branch passes -8.5 to close while the others pass 8.5.
    /// </summary>
    void OnFingerUp(FingerUpEvent e)
    {
        if(e.Selection)
        {
            if(isOpen)
            {
                if(e.Selection.name == "endgame_next_btn")
                {
                    close(8.5f);

                    GameMenu.Instance.open("level-" + (Game.Instance.level + 1).ToString(),false);
                }

                else if(e.Selection.name == "endgame_home_btn")
                {
                    MainMenu.Instance.open();
                    
                    close(8.5f);
                }

                else if(e.Selection.name == "endgame_shop_btn")
                {
                    ShopMenu.Instance.open("endgame");
                    
                    close(-8.5f);
                }

                else if(e.Selection.name == "endgame_replay_btn")
                {
                    close(8.5f);

                    GameMenu.Instance.open("level-" + Game.Instance.level.ToString(),true);
                }

                else if(e.Selection.name == "videoMoney_btn")
                {
                    ADS.Instance.ShowVideo();
                }
            }
        }
    }

    public void open(string gameType)
    {
        // Zero-duration tweens snap all three stars back to full scale at their start points, so a
        // previous win's animation does not carry over. The loop needs at least three entries in
        // starSpriteRenderer and firstVector3Arr.
        for(int a = 0;a < 3;a++)
        {
            starSpriteRenderer[a].transform.DOScale(Vector3.one,0);
            starSpriteRenderer[a].transform.DOLocalMove(firstVector3Arr[a],0);
        }

        if(gameType == "gameover")
        {
            gameOverImgSpriteRenderer.sprite = spriteImgArr[0];
            moneyScoreGroupGO.transform.localPosition = new Vector3(0,2.2f,0);
            
            starSpriteRenderer[0].transform.parent.gameObject.SetActive(false);
        }

        else if(gameType == "won")
        {
            gameOverImgSpriteRenderer.sprite = spriteImgArr[1];
            moneyScoreGroupGO.transform.localPosition = new Vector3(0,0,0);

            starSpriteRenderer[0].transform.parent.gameObject.SetActive(true);

            // The star count stored for this level and game name decides how many stars fly in.
            // Star a moves to endVector3Arr[a] after a delay of (a + 0.5) * 0.5, so three stars
            // start at 0.25, 0.75 and 1.25 seconds, and each finished move calls completeMove.
            string keepLevelId = "level-" + Game.Instance.level.ToString() + "-" + LevelMenu.Instance.gameName;

            for(int a = 0;a < PlayerPrefs.GetInt(keepLevelId);a++)
            {
                starSpriteRenderer[a].transform.DOScale(Vector3.one * 0.5f,0.25f).SetDelay((a + 0.5f) * 0.5f).SetEase(Ease.InExpo);
                starSpriteRenderer[a].transform.DOLocalMove(endVector3Arr[a],0.25f).SetDelay((a + 0.5f) * 0.5f).SetEase(Ease.InExpo).OnComplete(completeMove);
            }
        }

        // Next is hidden after a loss or on the last level, for example level 20 with levelCount
        // 20, and the other buttons shift right to fill the gap.
        if(gameType == "gameover" || LevelMenu.Instance.levelCount <= Game.Instance.level)
        {
            nextButtonGO.SetActive(false);
            otherBtnGroupGO.transform.localPosition = new Vector3(0.75f,0.7f,0);
        }

        else if(gameType == "won")
        {
            otherBtnGroupGO.transform.localPosition = new Vector3(0,0.7f,0);
            nextButtonGO.SetActive(true);
        }

		// The video offer uses the same cadence as the interstitial. It appears when
		// insterstitialCount is 2, 5, 8 and so on, and is hidden at the other openings.
		videoMoneyGO.SetActive(ADS.Instance.stateVideoBtn() && (insterstitialCount + 1) % 3 == 0);

        base.open();

        StartCoroutine(textInc(scoreTextMeshPro,0,Game.Instance.score));
        gainMoneyTextMeshPro.text = "0";

		if(Game.Instance.rewardMoney > 0)
        {
            StartCoroutine(textInc(gainMoneyTextMeshPro,0,Game.Instance.rewardMoney));

            gainGoldParticle.Play();
        }

        if(gameType == "gameover")
        {
            gameoverParticle.Play();
        }

        if(ADS.Instance.adMobBannerScript.gameObject.activeSelf)
            ADS.Instance.ShowBanner();

        // Because this runs one second later, the video-offer check above reads insterstitialCount
        // before it is advanced.
        Invoke("adsInsterstitial",1);
    }

    /// <summary>
    /// The counter only advances while the banner object is active; with a count of 2 the
    /// interstitial shows and the count becomes 3.
    /// </summary>
    void adsInsterstitial()
    {

        if(ADS.Instance.adMobBannerScript.gameObject.activeSelf)
        {
            //Interstitial Show
            if((insterstitialCount + 1) % 3 == 0)
            {
                ADS.Instance.ShowBannerInsterstitial();
            }

			insterstitialCount++;
        }
    }

    /// <summary>
    /// The check skips the shake and sound when a star tween finishes after the screen has been
    /// closed.
    /// </summary>
    void completeMove()
    {
        if(gameObject.activeSelf)
        {
            Camera.main.transform.DOShakePosition(0.25f,0.15f,50,90,false);

		AudioController.Instance.playSound("star");
        }
    }

    public override void close(float x)
    {
        base.close(x);

        ADS.Instance.HideBanner();
    }

	/// <summary>
	/// Leaves at once if the screen is not active. Otherwise it hides the offer until the next
	/// open, starts the reward counter from rewardMoney toward the bonus of 90, and adds 90 to the
	/// stored money balance.
	/// </summary>
	public void videoFinished()
	{
		if(!gameObject.activeSelf)
			return;

		int value = 90;

		Debug.Log("Video Finish");

		videoMoneyGO.SetActive(false);

        StartCoroutine(textInc(gainMoneyTextMeshPro,Game.Instance.rewardMoney,value));

        gainGoldParticle.Play();

		int money = PlayerPrefs.GetInt("money") + value;
		PlayerPrefs.SetInt("money",money);
	}
}
