// The scenes' objects as the game's Unity scenes hold them: 0 "loader" and 1 "game", blank sprites for the art.
using System;
using System.IO;
using UnityEngine;
using TMPro;
using EnhancedScrollerLeaderboard;

public static class Scenes
{
	/// <summary>
	/// Base URL set at the start of BuildGame and read by Rebase, so Rebase is meaningful only
	/// after that assignment.
	/// </summary>
	static string server;

	/// <summary>
	/// Index 0 builds the loader and index 1 builds the game; Host.Boot loads level 0 right after
	/// this call.
	/// </summary>
	public static void Register()
	{
		Engine.AddScene(0, "loader", BuildLoader);
		Engine.AddScene(1, "game", BuildGame);
	}

	static GameObject Go(string n, GameObject p = null, float x = 0, float y = 0, bool on = true)
	{
		GameObject g = new GameObject(n);
		// The object is parented before localPosition is set, so x and y are relative to the
		// parent.
		if (p != null) g.transform.parent = p.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		// Deactivation happens after positioning, so a hidden object already has its place when it
		// is turned on.
		if (!on) g.SetActive(false);
		return g;
	}
	static T Add<T>(GameObject p, string n, float x = 0, float y = 0) where T : Component { return Go(n, p, x, y).AddComponent<T>(); }
	/// <summary>
	/// Menus are top-level objects: MainMenu sits at x 0 and every other menu at x 8.5.
	/// </summary>
	static T Menu<T>(string n, float x) where T : MenuTop { return Go(n, null, x).AddComponent<T>(); }
	/// <summary>
	/// A 4×4 texture cut whole into a sprite with its pivot at the centre.
	/// </summary>
	static Sprite Blank() { return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); }
	static Sprite[] Blanks(int n) { Sprite[] a = new Sprite[n]; for (int i = 0; i < n; i++) a[i] = Blank(); return a; }
	static SpriteRenderer Sr(GameObject p, string n, float x = 0, float y = 0) { SpriteRenderer r = Add<SpriteRenderer>(p, n, x, y); r.sprite = Blank(); return r; }
	/// <summary>
	/// Lays c sprites in a row centred on the parent: with c = 3, x is i − 1, giving −1, 0 and 1,
	/// named n0, n1 and n2.
	/// </summary>
	static SpriteRenderer[] Srs(GameObject p, string n, int c) { SpriteRenderer[] a = new SpriteRenderer[c]; for (int i = 0; i < c; i++) a[i] = Sr(p, n + i, i - (c - 1) / 2f); return a; }
	static SpriteRenderer R(GameObject g) { return g.GetComponent<SpriteRenderer>(); }
	static TextMeshPro Txt(GameObject p, string n, float x = 0, float y = 0) { TextMeshPro t = Add<TextMeshPro>(p, n, x, y); t.text = ""; return t; }
	static ParticleSystem Ps(GameObject p, string n) { return Add<ParticleSystem>(p, n); }
	/// <summary>
	/// A button is a blank sprite with tag "button" and a BoxCollider2D; the collider is what
	/// Host's Tappable and Look treat as tappable.
	/// </summary>
	static GameObject Btn(GameObject p, string n, float x = 0, float y = 0, bool on = true)
	{
		GameObject g = Sr(p, n, x, y).gameObject;
		g.tag = "button";
		g.AddComponent<BoxCollider2D>();
		if (!on) g.SetActive(false);
		return g;
	}
	/// <summary>
	/// Keeps the path and query of the component's default URL and puts them on server, trimming a
	/// trailing slash, so a default path of "/api/" becomes server + "/api". A URL that is not
	/// absolute makes new Uri throw.
	/// </summary>
	static string Rebase(string url) { return server + new Uri(url).PathAndQuery.TrimEnd('/'); }

	static void Cam()
	{
		GameObject c = Go("Main Camera");
		// Each scene builds its own camera tagged MainCamera.
		c.tag = "MainCamera";
		c.AddComponent<Camera>();
	}

	static void BuildLoader()
	{
		Cam();
		GameLoader l = Go("GameLoader").AddComponent<GameLoader>();
		l.counterTextMeshPro = Txt(l.gameObject, "loader_counter", 0, -1);
		// The bar starts at x −6.4 under the loader object.
		l.barGO = Sr(l.gameObject, "loader_bar", -6.4f).gameObject;
	}

	static void BuildGame()
	{
		server = Environment.GetEnvironmentVariable("GAME_SERVER");
		// With no GAME_SERVER the local default is used; the trailing slash is trimmed because
		// Rebase appends a path that starts with "/".
		server = (string.IsNullOrEmpty(server) ? "http://127.0.0.1:8088" : server).TrimEnd('/');
		Cam();
		WorldConnect wc = Go("WorldConnect").AddComponent<WorldConnect>();
		// Each url field keeps the value the component was created with, and only its host part is
		// replaced here.
		wc.url = Rebase(wc.url);
		wc.countryUrl = Rebase(wc.countryUrl);
		wc.flagObj = Sr(wc.gameObject, "flag");
		Go("FacebookConnect").AddComponent<FacebookConnect>();
		GameVersionControl gv = Go("GameVersionControl").AddComponent<GameVersionControl>();
		gv.url = Rebase(gv.url);
		AudioController au = Go("AudioController").AddComponent<AudioController>();
		// Three separate AudioSources sit on one object, one each for sounds, the shop menu and
		// the main menu.
		au.audioSource = au.gameObject.AddComponent<AudioSource>();
		au.menuShopAudio = au.gameObject.AddComponent<AudioSource>();
		au.mainMenuAudio = au.gameObject.AddComponent<AudioSource>();
		GlobalMenu gl = Go("GlobalMenu").AddComponent<GlobalMenu>();
		gl.backgroundSpriteRenderer = Sr(gl.gameObject, "background");
		ADS ads = Go("ADS").AddComponent<ADS>();
		ads.adsUrl = Rebase(ads.adsUrl);
		ads.adColonyAdsScript = ads.gameObject.AddComponent<AdColonyAds>();
		ads.unity3dAdsScript = ads.gameObject.AddComponent<Unity3dAds>();
		ads.adMobBannerInterstitialScript = ads.gameObject.AddComponent<AdMobBannerInterstitialMe>();
		// The banner lives on its own child object, which is turned off right after creation.
		ads.adMobBannerScript = Add<AdMobBannerMe>(ads.gameObject, "banner");
		ads.adMobBannerScript.gameObject.SetActive(false);
		InAppPurchaseShop iap = Go("InAppPurchaseShop").AddComponent<InAppPurchaseShop>();
		// One blank sprite for each letter A–Z, matching the 26 entries Game builds in alfabeDic.
		Go("Game").AddComponent<Game>().alfabeSpriteList.AddRange(Blanks(26));
		PopUpMenu pop = Go("PopUpMenu").AddComponent<PopUpMenu>();
		pop.popupTextMeshPro = Txt(pop.gameObject, "popup_text", 0, 1);
		// The popup's text sits above its try button, both children of PopUpMenu.
		pop.tryButtonGO = Btn(pop.gameObject, "popup_try_btn", 0, -1);

		MainMenu mm = Menu<MainMenu>("MainMenu", 0);
		GameObject g = mm.gameObject;
		mm.logoGO = Sr(g, "logo", 0, 4).gameObject;
		mm.menuRingScript = Add<MenuRing>(g, "menu_ring", 0, -3);
		// The six ring buttons in clockwise order from the top, with a scale sign for each.
		string[] ring = { "easy", "medium", "hard", "shop", "leaderboard", "settings" };
		int[] sign = { 1, 1, -1, 1, -1, 1 };
		mm.menuRingScript.buttonArr = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			// Steps of 60° on a radius of 3: i = 0 is at (0, 3), i = 1 at about (2.6, 1.5) and i =
			// 3 at (0, −3).
			double a = i * Math.PI / 3;
			GameObject b = mm.menuRingScript.buttonArr[i] = Btn(mm.menuRingScript.gameObject, "main_" + ring[i] + "_btn", 3 * (float)Math.Sin(a), 3 * (float)Math.Cos(a));
			// The hard and leaderboard buttons get −0.9 on both axes, which turns them half a
			// turn; the others get 0.9.
			b.transform.localScale = new Vector3(sign[i] * 0.9f, sign[i] * 0.9f, 1);
		}
		CharMenuAnimation ch = mm.charMenuAnimationScript = Add<CharMenuAnimation>(g, "char");
		GameObject[] chars = new GameObject[5];
		// Five character sprites, all starting inactive, handed to the fields in the order hand,
		// luffy, naruto, colosal, rkuy.
		for (int i = 0; i < 5; i++) { chars[i] = Sr(ch.gameObject, "char_" + i).gameObject; chars[i].SetActive(false); }
		ch.handGO = chars[0]; ch.luffyGO = chars[1]; ch.narutoGO = chars[2]; ch.colosalGO = chars[3]; ch.rkuyGO = chars[4];
		SandUI sand = mm.SandUIScript = Add<SandUI>(g, "sand");
		sand.sandSpriteRenderer = Sr(sand.gameObject, "sand_image");
		sand.sandSpriteArr = Blanks(4);
		// These two buttons are kept in no field; they can be reached only by their names.
		Btn(g, "main_profile_btn", -3, 6);
		Btn(g, "reset_btn", 3, 6);

		LevelMenu lm = Menu<LevelMenu>("LevelMenu", 8.5f);
		g = lm.gameObject;
		// Template row held in levelRowPrefab, with tag, sprite, collider, number text and three
		// stars 0.4 below it.
		GameObject row = lm.levelRowPrefab = Engine.Prefab("levelRow");
		row.tag = "button";
		LevelRow lr = row.AddComponent<LevelRow>();
		lr.levelSpriteRenderer = row.AddComponent<SpriteRenderer>();
		lr.meCollider2D = row.AddComponent<BoxCollider2D>();
		lr.numberTextMeshPro = Txt(row, "number");
		lr.starParentGO = Go("stars", row, 0, -0.4f);
		lr.starSpriteRendererArr = Srs(lr.starParentGO, "star_", 3);
		lm.levelActiveSprite = Blank();
		lm.levelInactiveSprite = Blank();
		// Both page arrows start inactive.
		lm.leftArrowGO = Btn(g, "level_arrowLeft", -3, -5, false);
		lm.rightArrowGO = Btn(g, "level_arrowRight", 3, -5, false);
		lm.pageTextMeshPro = Txt(g, "level_page", 0, -5);
		lm.levelOpenParticle = Ps(g, "level_open_particle");
		lm.levelEnterParticle = Ps(g, "level_enter_particle");
		Btn(g, "level_back_btn", -3, 6);

		GameMenu gm = Menu<GameMenu>("GameMenu", 8.5f);
		g = gm.gameObject;
		// Game.letterCreate copies this template under fill_menu; the tag and BoxCollider2D make
		// each copy tappable under the name Game gives it.
		GameObject letter = gm.letterPrefab = Engine.Prefab("letter");
		letter.tag = "button";
		letter.AddComponent<LetterRow>().letterSpriteRenderer = letter.AddComponent<SpriteRenderer>();
		letter.AddComponent<BoxCollider2D>();
		// Three stars and three hearts; Game.startGame takes the starting health from the number
		// of hearts, so this count is the number of lives.
		gm.starSpriteRendererArr = Srs(Go("game_stars", g, 0, 5), "game_star_", 3);
		gm.healthSpriteRendererArr = Srs(Go("game_health", g, 2, 6), "game_health_", 3);
		gm.questionUIImage = Add<UnityEngine.UI.Image>(g, "question_image", 0, 2);
		gm.timeTextMeshPro = Txt(g, "game_time", -2, 6);
		gm.moneyTextMeshPro = Txt(g, "game_money", 0, 6);
		gm.scoreTextMeshPro = Txt(g, "game_score", 0, 5.5f);
		gm.questionTextMeshPro = Txt(g, "game_question", 0, 0);
		gm.questionSubTextMeshPro = Txt(g, "game_question_sub", 0, -0.5f);
		gm.debugAnswerTextMeshPro = Txt(g, "game_debug_answer", 0, -7);
		// Hidden at start, though Game writes each question's answer into it.
		gm.debugAnswerTextMeshPro.gameObject.SetActive(false);
		gm.questionWrongSpriteRenderer = Sr(g, "question_wrong");
		gm.levelCompleteSpriteRenderer = Sr(g, "level_complete");
		// The fill, choice and true/false panels start inactive; Game.question turns them all off
		// and then turns on the one for the question's type.
		GameObject f = gm.fillMenuGO = Go("fill_menu", g, 0, 0, false);
		// The price text is a child of its button, so it moves and hides with it.
		gm.fillPassTextMeshPro = Txt(Btn(f, "pass_question_btn", -2, -5), "fill_pass_price");
		GameObject bb = Btn(f, "buy_letter_btn", 0, -5);
		gm.fillBuyLetterTextMeshPro = Txt(bb, "fill_buy_price");
		gm.videoFillBuyLetterSpriteRenderer = Sr(bb, "fill_buy_video");
		bb = Btn(f, "delete_letter_btn", 2, -5);
		gm.fillDeleteLetterTextMeshPro = Txt(bb, "fill_delete_price");
		gm.videoFillDeleteLetterSpriteRenderer = Sr(bb, "fill_delete_video");
		// Both UGUI texts share one position: Game writes one underscore per answer letter into
		// answer_back and the letters typed so far into answer.
		gm.answerBackTextMeshPro = Add<TextMeshProUGUI>(f, "answer_back", 0, -1);
		gm.answerTextMeshPro = Add<TextMeshProUGUI>(f, "answer", 0, -1);
		GameObject c = gm.choiceMenuGO = Go("choice_menu", g, 0, 0, false);
		gm.choicePassTextMeshPro = Txt(Btn(c, "pass_question_btn", -2, -6), "choice_pass_price");
		bb = Btn(c, "delete_2_option_btn", 2, -6);
		gm.choiceDelete2OptionTextMeshPro = Txt(bb, "choice_delete_price");
		gm.videoChoiceDelete2OptionSpriteRenderer = Sr(bb, "choice_delete_video");
		gm.choiceOptionTextMeshProArr = new TextMeshPro[4];
		gm.choiceOptionSpriteRendererArr = new SpriteRenderer[4];
		for (int i = 0; i < 4; i++)
		{
			// Names option_0_btn to option_3_btn put the option digit at index 7, which
			// Game.optionButton compares with the answer: "option_2_btn"[7] is '2'.
			bb = Btn(c, "option_" + i + "_btn", 0, -1 - i);
			gm.choiceOptionSpriteRendererArr[i] = R(bb);
			gm.choiceOptionTextMeshProArr[i] = Txt(bb, "choice_text_" + i);
		}
		// Two particles, one for each option that delete2option removes.
		gm.deleteOptions2ParticleArr = new[] { Ps(c, "delete_option_particle_0"), Ps(c, "delete_option_particle_1") };
		GameObject t = gm.trueFalseMenuGO = Go("true_false_menu", g, 0, 0, false);
		gm.trueFalsePassTextMeshPro = Txt(Btn(t, "pass_question_btn", 0, -5), "true_false_pass_price");
		// Game.trueFalseButton splits these names on '_' and compares the second part, "0" or "1",
		// with the answer.
		gm.trueFalseSpriteRendererArr = new[] { R(Btn(t, "false_0_btn", -2, -2)), R(Btn(t, "true_1_btn", 2, -2)) };
		gm.starParticle = Ps(g, "star_particle");
		gm.timeoutParticle = Ps(g, "timeout_particle");
		gm.gainGoldParticle = Ps(g, "gain_gold_particle");
		gm.newQuestionParticleArr = new[] { Ps(g, "new_question_particle_0"), Ps(g, "new_question_particle_1") };
		gm.passThisLevelParticle = Ps(g, "pass_level_particle");
		gm.gameoverParticle = Ps(g, "gameover_particle");
		gm.trueAnswerParticle = Ps(g, "true_answer_particle");
		gm.wonStarParticle = Ps(g, "won_star_particle");
		gm.wrongAnswerParticle = Ps(g, "wrong_answer_particle");
		gm.healthLoseParticle = Ps(g, "health_lose_particle");
		gm.deleteLetterParticle = Ps(g, "delete_letter_particle");
		gm.buyLetterParticle = Ps(g, "buy_letter_particle");
		gm.wrongAnswerCharAnimator = Add<Animator>(g, "wrong_answer_char");
		gm.trueAnswerCharAnimator = Add<Animator>(g, "true_answer_char");
		Btn(g, "game_back_btn", -3, 6);

		EndGameMenu em = Menu<EndGameMenu>("EndGameMenu", 8.5f);
		g = em.gameObject;
		em.gainGoldParticle = Ps(g, "endgame_gold_particle");
		em.gameoverParticle = Ps(g, "endgame_gameover_particle");
		em.gameOverImgSpriteRenderer = Sr(g, "endgame_image", 0, 4);
		// Three end-of-game stars in a row under endgame_stars at y 2.
		em.starSpriteRenderer = Srs(Go("endgame_stars", g, 0, 2), "endgame_star_", 3);
		em.moneyScoreGroupGO = Go("endgame_money_score", g);
		em.scoreTextMeshPro = Txt(em.moneyScoreGroupGO, "endgame_score", 0, -1);
		em.gainMoneyTextMeshPro = Txt(em.moneyScoreGroupGO, "endgame_money", 0, -2);
		em.nextButtonGO = Btn(g, "endgame_next_btn", 0, -3);
		// The group is at y 0.7, so its buttons at local y −5 end up at −4.3.
		em.otherBtnGroupGO = Go("endgame_buttons", g, 0, 0.7f);
		Btn(em.otherBtnGroupGO, "endgame_home_btn", -2, -5);
		Btn(em.otherBtnGroupGO, "endgame_shop_btn", 0, -5);
		Btn(em.otherBtnGroupGO, "endgame_replay_btn", 2, -5);
		// The video-money button starts inactive.
		em.videoMoneyGO = Btn(g, "videoMoney_btn", 0, -6.5f, false);
		em.spriteImgArr = Blanks(2);

		SettingsMenu st = Menu<SettingsMenu>("SettingsMenu", 8.5f);
		st.soundSpriteRenderer = R(Btn(st.gameObject, "settings_sound_btn", 0, 1));
		st.musicSpriteRenderer = R(Btn(st.gameObject, "settings_music_btn", 0, -1));
		st.onSprite = Blank();
		st.offSprite = Blank();
		Btn(st.gameObject, "settings_back_btn", -3, 6);

		ShopMenu sm = Menu<ShopMenu>("ShopMenu", 8.5f);
		g = sm.gameObject;
		sm.moneyTextMeshPro = Txt(g, "shop_money", 0, 5);
		sm.gainMoneyParticle = Ps(g, "shop_money_particle");
		Btn(g, "shop_back_btn", -3, 6);
		Btn(g, "shop_facebook_btn", -2, -5);
		Btn(g, "shop_twitter_btn", 2, -5);
		iap.restorePurchasesBtnObj = Btn(g, "shop_restore_btn", 0, -6);
		// The product list is read from Resources beside the running program; with no file, the
		// shop gets no product buttons.
		string list = Path.Combine(AppContext.BaseDirectory, "Resources", "InAppProducts.txt");
		float y = 4;
		foreach (string line in File.Exists(list) ? File.ReadAllLines(list) : new string[0])
		{
			// The first space- or tab-separated token of each line is the product id; blank lines
			// and ids ending in "_discount" make no button.
			string id = line.Trim().Split(' ', '\t')[0];
			if (id == "" || id.EndsWith("_discount")) continue;
			// y is lowered before use, so buttons stack down from 2.8 in steps of 1.2: 2.8, 1.6,
			// 0.4 and so on.
			GameObject b = Btn(g, id + "_btn", 0, y -= 1.2f);
			// Each product gets two inactive TextMesh children, id and id_discount, added to
			// pieceTextList in that order.
			foreach (string n in new[] { id, id + "_discount" })
			{
				TextMesh tm = Add<TextMesh>(b, n, 1.5f);
				tm.gameObject.SetActive(false);
				iap.pieceTextList.Add(tm);
			}
			// When several ids contain "remove_ads", the last one read becomes removeAdsBtnObj.
			if (id.Contains("remove_ads")) iap.removeAdsBtnObj = b;
		}

		ProfileMenu pm = Menu<ProfileMenu>("ProfileMenu", 8.5f);
		pm.nameTextMeshPro = Txt(pm.gameObject, "profile_name", 0, 2);
		pm.moneyTextMeshPro = Txt(pm.gameObject, "profile_money", 0, 1);
		pm.highScoreTextMeshPro = Txt(pm.gameObject, "profile_high_score", 0, 0);
		Btn(pm.gameObject, "profile_back_btn", -3, 6);

		// MatchMenu gets only a back button, named "_back_btn".
		Btn(Menu<MatchMenu>("MatchMenu", 8.5f).gameObject, "_back_btn", -3, 6);

		MultipleCellTypesDemo sc = Go("leaderboard_rows").AddComponent<MultipleCellTypesDemo>();
		sc.rowGOArr = new GameObject[30];
		sc.nameTextMeshProArr = new TextMeshPro[30];
		sc.scoreTextMeshProArr = new TextMeshPro[30];
		sc.flagSpriteRendererArr = new SpriteRenderer[30];
		for (int i = 0; i < 30; i++)
		{
			// Row i sits at local y 3 − 0.6i: row 0 at 3 and row 29 at −14.4.
			GameObject r = sc.rowGOArr[i] = Go("leaderboard_row_" + i, sc.gameObject, 0, 3 - i * 0.6f);
			sc.nameTextMeshProArr[i] = Txt(r, "row_name_" + i, -1);
			sc.scoreTextMeshProArr[i] = Txt(r, "row_score_" + i, 2);
			sc.flagSpriteRendererArr[i] = Sr(r, "row_flag_" + i, -2.5f);
		}
		LeaderboardMenu lb = Menu<LeaderboardMenu>("LeaderboardMenu", 8.5f);
		g = lb.gameObject;
		// worldPositionStays false keeps the rows' local positions when the list moves under
		// LeaderboardMenu.
		sc.transform.SetParent(g.transform, false);
		lb.globalButtonParent = Go("leaderboard_global_buttons", g, 0, 4);
		// The names are used as they stand; the four small tabs land at x −2.25, −0.75, 0.75 and
		// 2.25.
		string[] tabs = { "all_time", "montly", "weekly", "daily" };
		for (int i = 0; i < 4; i++)
			lb.buttonSmallSRList.Add(R(Btn(lb.globalButtonParent, "leaderboard_" + tabs[i] + "_small_fb_btn", i * 1.5f - 2.25f)));
		tabs = new[] { "friends", "country", "global" };
		// Three large tabs at x −2, 0 and 2, at y 5.
		for (int i = 0; i < 3; i++)
			lb.buttonNormalSRList.Add(R(Btn(g, "leaderboard_" + tabs[i] + "_normal_fb_btn", i * 2 - 2, 5)));
		// Four active-tab sprites.
		lb.activeButtonSpriteArr = Blanks(4);
		Btn(g, "leaderboard_back_btn", -3, 6);
		Btn(g, "leaderboard_login_btn", 3, 6);
	}
}
