/*
 * Runs one quiz level of five questions, taken from GameVersionControl's JSON for the game chosen
 * in LevelMenu: type "1" is true/false, type "2" is spelling from letter buttons and type "3" is
 * four options. startGame resets the round and calls question, which fills GameMenu and finally
 * sets isAnswer. Update then counts the time down, and an answer, a completed word or a timeout
 * goes through the passQuestion coroutine, which scores or takes a life, waits, and moves on to
 * the next question or to endGame. runId is raised on each start and reset so a pass left waiting
 * from an earlier round stops. Money, level progress and high scores live in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;

public class Game : MonoBehaviour
{
    public static Game Instance;

    public List<Sprite> alfabeSpriteList = new List<Sprite>();
    /// <summary>
    /// Maps "A" to "0" up to "Z" to "25", so "C" gives "2"; it is built once in Awake.
    /// </summary>
    public Dictionary<string,string> alfabeDic;

    public int level, score, rewardMoney;

    public int PassQuestionPrice = 100, buyLetterPrice = 50, deleteLetterPrice = 30, delete2OptionPrice = 50;

    public float questionTime = 20;

    /// <summary>
    /// health is the lives left, questionIndex runs 0–4 within the level, and runId is a round
    /// counter checked by passQuestion after its wait.
    /// </summary>
    int health, questionIndex, trueCount, starCount, runId;
    float time;
    /// <summary>
    /// isTimeout1 makes the five-second warning play once per question; isDelete2 allows
    /// delete2option once per question.
    /// </summary>
    bool isTimeout1, isDelete2;
    /// <summary>
    /// typed holds the letters entered so far on a spelling question; videoHint names a hint
    /// waiting for a rewarded video.
    /// </summary>
    string type = string.Empty, answer = string.Empty, typed = string.Empty, videoHint = string.Empty;

    List<GameObject> letterList = new List<GameObject>();

    void Awake()
    {
        Instance = this;

        alfabeDic = new Dictionary<string,string>();

        for(int a = 0;a < 26;a++)
        {
            alfabeDic.Add(((char)('A' + a)).ToString(),a.ToString());
        }
    }

    void Update()
    {
        // The clock runs only while a question is waiting for its answer.
        if(GameMenu.Instance == null || !GameMenu.Instance.isAnswer)
            return;

        time -= Time.deltaTime;

        if(!isTimeout1 && time <= 5)
        {
            isTimeout1 = true;
            AudioController.Instance.playSound("timeout1");
        }

        // passQuestion clears isAnswer before its first yield, and StartCoroutine runs it that far
        // at once, so this branch fires only once per question.
        if(time <= 0)
        {
            time = 0;
            AudioController.Instance.playSound("timeout2");
            GameMenu.Instance.timeoutParticle.Play();
            // A timeout counts as a wrong answer that was not paid for, with a 1-second wait.
            StartCoroutine(passQuestion(false,false,true,1));
        }

        // Rounding up shows 5 while 4.2 seconds are left, so 0 appears only when time is over.
        GameMenu.Instance.timeTextMeshPro.text = Mathf.CeilToInt(time).ToString();
    }

    JSONArray levelList()
    {
        return GameVersionControl.Instance.json["question"][LevelMenu.Instance.gameName].AsArray;
    }

    public bool isMoney(int price)
    {
        return PlayerPrefs.GetInt("money") >= price;
    }

    public void startGame(int level)
    {
        GameMenu menu = GameMenu.Instance;

        this.level = level;
        score = rewardMoney = questionIndex = trueCount = starCount = 0;
        // Lives equal the number of heart sprites, and all hearts are shown again while all stars
        // go back to transparent.
        health = menu.healthSpriteRendererArr.Length;
        videoHint = string.Empty;
        // Raising runId makes any pass still waiting from a previous round stop after its wait.
        runId++;

        foreach(SpriteRenderer healthSpriteRenderer in menu.healthSpriteRendererArr)
            alpha(healthSpriteRenderer,1);

        foreach(SpriteRenderer starSpriteRenderer in menu.starSpriteRendererArr)
            alpha(starSpriteRenderer,0);

        menu.scoreTextMeshPro.text = menu.moneyTextMeshPro.text = "0";

        menu.fillPassTextMeshPro.text = menu.choicePassTextMeshPro.text = menu.trueFalsePassTextMeshPro.text = PassQuestionPrice.ToString();
        menu.fillBuyLetterTextMeshPro.text = buyLetterPrice.ToString();
        menu.fillDeleteLetterTextMeshPro.text = deleteLetterPrice.ToString();
        menu.choiceDelete2OptionTextMeshPro.text = delete2OptionPrice.ToString();

        question();
    }

    void question()
    {
        GameMenu menu = GameMenu.Instance;
        // Five questions per level: level 2, question index 2 reads entry 7.
        JSONNode node = levelList()[(level - 1) * 5 + questionIndex];

        type = node["type"].Value;
        // Upper-cased to match the letter buttons, whose names are built from A–Z; for types "1"
        // and "3" the answer is a digit.
        answer = node["answer"].Value.ToUpper();
        typed = string.Empty;
        isDelete2 = false;

        letterClear();
        menu.questionWrongSpriteRenderer.gameObject.SetActive(false);

        // Hides every answer panel, then shows the one named by the type.
        menu.menuStateAll(false);
        menu.menuState(type,true);

        menu.questionTextMeshPro.text = node["question"].Value;
        menu.questionSubTextMeshPro.text = (questionIndex + 1) + "/5";
        menu.debugAnswerTextMeshPro.text = answer;

        // A picture that never arrived is skipped rather than read.
        string imageUrl = node["imageUrl"].Value;
        bool isPicture = imageUrl != string.Empty && File.Exists(FacebookConnect.Instance.dataPath + imageUrl);

        menu.questionUIImage.gameObject.SetActive(isPicture);

        if(isPicture)
            menu.questionUIImage.sprite = FacebookConnect.Instance.pictureLoad(imageUrl);

        if(type == "2")
        {
            letterCreate();
        }
        else if(type == "3")
        {
            // All four options are shown again, because delete2option may have hidden two on the
            // last question.
            for(int a = 0;a < menu.choiceOptionTextMeshProArr.Length;a++)
            {
                menu.choiceOptionTextMeshProArr[a].text = node["options"][a].Value;
                menu.choiceOptionSpriteRendererArr[a].gameObject.SetActive(true);
            }
        }

        videoRefresh();

        time = questionTime;
        isTimeout1 = false;
        menu.timeTextMeshPro.text = Mathf.CeilToInt(time).ToString();

        AudioController.Instance.playSound("questionOpen");

        foreach(ParticleSystem particle in menu.newQuestionParticleArr)
            particle.Play();

        // Set last, so Update's clock and the answer buttons start only once the question is fully
        // laid out.
        menu.isAnswer = true;
    }

    void letterCreate()
    {
        GameMenu menu = GameMenu.Instance;
        List<char> letters = new List<char>(answer.ToCharArray());
        // At least 12 buttons, otherwise the answer length rounded up to a multiple of 6: 5
        // letters give 12 and 14 letters give 18.
        int count = Mathf.Max(12,(answer.Length + 5) / 6 * 6);

        // Filler letters are random A–Z; the integer Random.Range excludes its upper bound, so
        // 0–25.
        while(letters.Count < count)
            letters.Add((char)('A' + Random.Range(0,26)));

        // Fisher–Yates shuffle, so the answer's letters land in random places among the fillers.
        for(int a = letters.Count - 1;a > 0;a--)
        {
            int b = Random.Range(0,a + 1);
            char keep = letters[a];
            letters[a] = letters[b];
            letters[b] = keep;
        }

        menu.answerBackTextMeshPro.text = new string('_',answer.Length);
        menu.answerTextMeshPro.text = string.Empty;

        for(int a = 0;a < letters.Count;a++)
        {
            GameObject letterGO = Instantiate(menu.letterPrefab);
            // The letter sits at index 7 of the name, where letterFind, letterButton and
            // letterSpare read it: "letter_K_3"[7] is 'K'.
            letterGO.name = "letter_" + letters[a] + "_" + a;
            letterGO.transform.parent = menu.fillMenuGO.transform;
            // Six per row from x −2.5 to 2.5 and rows going down from y −3: button 7 is at (−1.5,
            // −4).
            letterGO.transform.localPosition = new Vector3(-2.5f + a % 6,-3 - a / 6,0);
            letterGO.GetComponent<LetterRow>().start();
            letterList.Add(letterGO);
        }

        // The new buttons get their press feedback once the menu is open.
        if(menu.isOpen)
            GlobalMenu.Instance.buttonReflesh();
    }

    void letterClear()
    {
        foreach(GameObject letterGO in letterList)
        {
            // Destroy takes effect only later in the frame, so the letter is deactivated first and
            // the activeSelf checks stop seeing it at once.
            letterGO.SetActive(false);
            Destroy(letterGO);
        }

        letterList.Clear();
    }

    GameObject letterFind(char ch)
    {
        // Returns the first shown letter button with that letter, or null.
        return letterList.Find(x => x.activeSelf && x.name[7] == ch);
    }

    public void letterButton(string name)
    {
        // Ignored unless a spelling question is waiting and the word is not yet full.
        if(!GameMenu.Instance.isAnswer || type != "2" || typed.Length >= answer.Length)
            return;

        // Only a shown button with that exact name counts, so a used letter cannot be pressed
        // twice.
        GameObject letterGO = letterList.Find(x => x.activeSelf && x.name == name);

        if(letterGO == null)
            return;

        letterGO.SetActive(false);
        typeLetter(name[7]);
    }

    void typeLetter(char ch)
    {
        typed += ch;
        GameMenu.Instance.answerTextMeshPro.text = typed;

        // Judged once the word is full: right only when it matches the answer exactly.
        if(typed.Length == answer.Length)
            StartCoroutine(passQuestion(typed == answer,false,false,1));
    }

    public void optionButton(string name)
    {
        if(GameMenu.Instance.isAnswer && type == "3")
            StartCoroutine(passQuestion(name[7].ToString() == answer,false,false,1));
    }

    public void trueFalseButton(string name)
    {
        // "true_1_btn" gives "1" and "false_0_btn" gives "0".
        if(GameMenu.Instance.isAnswer && type == "1")
            StartCoroutine(passQuestion(name.Split('_')[1] == answer,false,false,1));
    }

    public void buyLetter()
    {
        hint("buyLetter",buyLetterPrice);
    }

    public void deleteLetter()
    {
        hint("deleteLetter",deleteLetterPrice);
    }

    public void delete2option()
    {
        hint("delete2option",delete2OptionPrice);
    }

    /// <summary>
    /// Pays with money when there is enough; otherwise, when the video button is available, the
    /// hint is parked in videoHint and a video is shown; otherwise nothing happens.
    /// </summary>
    void hint(string hintName,int price)
    {
        if(!GameMenu.Instance.isAnswer || !hintCan(hintName))
            return;

        if(isMoney(price))
        {
            // Money is taken before the hint is applied, and videoRefresh then updates the video
            // marks for the new balance.
            PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money") - price);
            hintApply(hintName);
            videoRefresh();
        }
        else if(ADS.Instance.stateVideoBtn())
        {
            // The hint is given free by videoFinished.
            videoHint = hintName;
            ADS.Instance.ShowVideo();
        }
    }

    bool hintCan(string hintName)
    {
        // Buying needs a spelling question with room left; deleting needs a spare letter; removing
        // two options works once per choice question.
        if(hintName == "buyLetter")
            return type == "2" && typed.Length < answer.Length;
        if(hintName == "deleteLetter")
            return type == "2" && letterSpare() != null;
        if(hintName == "delete2option")
            return type == "3" && !isDelete2;
        return false;
    }

    void hintApply(string hintName)
    {
        GameMenu menu = GameMenu.Instance;

        if(hintName == "buyLetter")
        {
            // The next needed letter is answer[typed.Length]. When no shown button holds it, the
            // letter is still typed in and the particle plays at its last position.
            char ch = answer[typed.Length];
            GameObject letterGO = letterFind(ch);

            if(letterGO != null)
            {
                menu.buyLetterParticle.transform.position = letterGO.transform.position;
                letterGO.SetActive(false);
            }

            menu.buyLetterParticle.Play();
            // This may complete the word and start passQuestion.
            typeLetter(ch);
        }
        else if(hintName == "deleteLetter")
        {
            // hintCan has already found a spare letter, so one is returned here.
            GameObject letterGO = letterSpare();

            menu.deleteLetterParticle.transform.position = letterGO.transform.position;
            menu.deleteLetterParticle.Play();
            letterGO.SetActive(false);
        }
        else if(hintName == "delete2option")
        {
            isDelete2 = true;

            // Candidates are shown options whose index differs from the answer; up to two are
            // hidden at random.
            List<GameObject> wrongList = new List<GameObject>();

            for(int a = 0;a < menu.choiceOptionSpriteRendererArr.Length;a++)
            {
                if(a.ToString() != answer && menu.choiceOptionSpriteRendererArr[a].gameObject.activeSelf)
                    wrongList.Add(menu.choiceOptionSpriteRendererArr[a].gameObject);
            }

            for(int a = 0;a < 2 && wrongList.Count > 0;a++)
            {
                GameObject optionGO = wrongList[Random.Range(0,wrongList.Count)];
                wrongList.Remove(optionGO);
                optionGO.SetActive(false);

                // Particles play only for entries the array has.
                if(a < menu.deleteOptions2ParticleArr.Length)
                {
                    menu.deleteOptions2ParticleArr[a].transform.position = optionGO.transform.position;
                    menu.deleteOptions2ParticleArr[a].Play();
                }
            }
        }
    }

    GameObject letterSpare()
    {
        // A letter may go while more of it are shown than the rest of the answer needs.
        string need = answer.Substring(typed.Length);

        foreach(GameObject letterGO in letterList)
        {
            if(!letterGO.activeSelf)
                continue;

            char ch = letterGO.name[7];
            int shown = letterList.FindAll(x => x.activeSelf && x.name[7] == ch).Count;

            if(shown > need.Length - need.Replace(ch.ToString(),string.Empty).Length)
                return letterGO;
        }

        return null;
    }

    void videoRefresh()
    {
        GameMenu menu = GameMenu.Instance;
        // A hint button shows its video mark only when a video can be shown and money is short for
        // that hint.
        bool isVideo = ADS.Instance.stateVideoBtn();

        menu.videoFillBuyLetterSpriteRenderer.gameObject.SetActive(isVideo && !isMoney(buyLetterPrice));
        menu.videoFillDeleteLetterSpriteRenderer.gameObject.SetActive(isVideo && !isMoney(deleteLetterPrice));
        menu.videoChoiceDelete2OptionSpriteRenderer.gameObject.SetActive(isVideo && !isMoney(delete2OptionPrice));
    }

    public void videoFinished()
    {
        // Ignored when the game menu is inactive or no hint is pending; the pending hint is
        // cleared before use and applied only if the question is still open and the hint still
        // fits.
        if(!GameMenu.Instance.gameObject.activeSelf || videoHint == string.Empty)
            return;

        string hintName = videoHint;
        videoHint = string.Empty;

        if(GameMenu.Instance.isAnswer && hintCan(hintName))
            hintApply(hintName);

        videoRefresh();
    }

    public IEnumerator passQuestion(bool isTrue,bool isPay,bool isTimeout,float wait)
    {
        GameMenu menu = GameMenu.Instance;

        // A second pass for the same question, such as a timeout and a press in one frame, returns
        // at once.
        if(!menu.isAnswer)
            yield break;

        menu.isAnswer = false;
        // Captured before the wait, so a start or reset during the wait can be detected.
        int id = runId;

        if(isPay)
        {
            // A paid pass deducts PassQuestionPrice and neither scores nor costs a life.
            PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money") - PassQuestionPrice);
            videoRefresh();
        }
        else if(isTrue)
        {
            // 100 plus 10 for each second left, rounded up: with 12.3 s left, 100 + 130 = 230.
            score += 100 + 10 * Mathf.CeilToInt(time);
            rewardMoney += 10;
            trueCount++;

            menu.scoreTextMeshPro.text = score.ToString();
            menu.moneyTextMeshPro.text = rewardMoney.ToString();

            AudioController.Instance.playSound("trueAnswer");
            menu.trueAnswerParticle.Play();

            // Right answers 1, 3 and 5 each light a star.
            if(trueCount % 2 == 1 && starCount < menu.starSpriteRendererArr.Length)
            {
                menu.starSpriteRendererArr[starCount].color = Color.white;
                starCount++;

                AudioController.Instance.playSound("gainStar");
                menu.starParticle.Play();
            }
        }
        else
        {
            health--;
            // health is lowered first and then used as the index: going from 3 to 2 fades heart 2.
            alpha(menu.healthSpriteRendererArr[health],0);

            AudioController.Instance.playSound("wrongAnswer");
            menu.healthLoseParticle.Play();
            menu.questionWrongSpriteRenderer.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(wait);

        // A closed or restarted game drops this pass.
        if(id != runId)
            yield break;

        menu.questionWrongSpriteRenderer.gameObject.SetActive(false);
        // The index moves on only after the wait, so question() reads the next entry.
        questionIndex++;

        // Lives are checked first, so losing the last life on the fifth question ends in
        // "gameover".
        if(health <= 0)
            endGame("gameover");
        else if(questionIndex >= 5)
            endGame("won");
        else
            question();
    }

    void endGame(string gameType)
    {
        // The round's reward is added to the saved money whether the level was won or lost.
        PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money") + rewardMoney);

        // Four high-score keys: the one named under "highScoreName" and the day, week and month
        // keys.
        highScore(PlayerPrefs.GetString("highScoreName"));
        highScore("highScoreDay");
        highScore("highScoreWeek");
        highScore("highScoreMonth");

        WorldConnect.Instance.worldReq("scoreS",true);

        if(gameType == "won")
        {
            string gameName = LevelMenu.Instance.gameName;
            string levelId = "level-" + level + "-" + gameName;

            // The level's stars only ever rise, under a key such as "level-3-" followed by the
            // game name.
            if(!PlayerPrefs.HasKey(levelId) || PlayerPrefs.GetInt(levelId) < starCount)
                PlayerPrefs.SetInt(levelId,starCount);

            // The highest level passed for this game is raised when this level is higher.
            if(PlayerPrefs.GetInt("level-" + gameName) < level)
                PlayerPrefs.SetInt("level-" + gameName,level);

            AudioController.Instance.playSound("win");
        }
        else
        {
            AudioController.Instance.playSound("lose");
        }

        GameMenu.Instance.close(8.5f);
        EndGameMenu.Instance.open(gameType);
    }

    void highScore(string key)
    {
        // A stored score is only ever replaced by a higher one.
        if(PlayerPrefs.GetFloat(key) < score)
            PlayerPrefs.SetFloat(key,score);
    }

    void alpha(SpriteRenderer spriteRenderer,float value)
    {
        Color color = spriteRenderer.color;
        color.a = value;
        spriteRenderer.color = color;
    }

    public void closeGame()
    {
        // Stopping coroutines ends any waiting pass; runId is not raised here.
        GameMenu.Instance.isAnswer = false;

        StopAllCoroutines();
    }

    /// <summary>
    /// Clears the pending video hint and raises runId, so nothing from the finished round
    /// continues, then removes the letters and hides the panels.
    /// </summary>
    public void valueReset()
    {
        GameMenu menu = GameMenu.Instance;

        menu.isAnswer = false;
        videoHint = string.Empty;
        runId++;

        letterClear();
        menu.questionWrongSpriteRenderer.gameObject.SetActive(false);
        menu.menuStateAll(false);
        menu.isGameStart = false;
    }

    public IEnumerator cacheLoadPicture(int level,System.Action<bool> call)
    {
        JSONNode json = GameVersionControl.Instance.json;
        JSONArray list = levelList();
        List<string> fileList = new List<string>();

        // Only this level's five entries are checked: level 3 reads 10–14, bounded by the list's
        // size.
        for(int a = (level - 1) * 5;a < level * 5 && a < list.Count;a++)
        {
            string file = list[a]["imageUrl"].Value;

            // Each file name is counted once, and files already saved are skipped.
            if(file != string.Empty && !fileList.Contains(file) && !File.Exists(FacebookConnect.Instance.dataPath + file))
                fileList.Add(file);
        }

        if(fileList.Count == 0)
        {
            // Nothing to fetch: the callback gets false and no loading popup appears.
            call(false);
            yield break;
        }

        PopUpMenu.Instance.show("loading","Loading...");

        int count = 0;

        // The callback counts replies and ignores the sprite.
        foreach(string file in fileList)
            GameVersionControl.Instance.reqImage(json["imagePath"],file,sprite => count++);

        float wait = 0;

        // Waits until every reply is in or 10 seconds pass; call(true) follows in either case.
        while(count < fileList.Count && wait < 10)
        {
            wait += Time.deltaTime;
            yield return null;
        }

        call(true);
    }
}
