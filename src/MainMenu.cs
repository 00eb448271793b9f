using UnityEngine;
using DG.Tweening;

/// <summary>
/// Main menu: ring of play and menu buttons, mascot, timer and looping logo.
/// </summary>
public class MainMenu : MenuTop {
	//グローバル
	public static MainMenu Instance;
	//MenuRingスクリプト参照
	public MenuRing menuRingScript;
	//charMenuAnimation参照
	public CharMenuAnimation charMenuAnimationScript;
	//SandUI参照
	public SandUI SandUIScript;
	//mainLogo
	public GameObject logoGO;

	//instanceに現在のスクリプトを保存
	void Awake() {
		Instance = this;
	}
	//起動
	void Start(){
		//SandUIのanimation起動
		SandUIScript.openMenu();
		//menuRingのanimation起動
		menuRingScript.openMenu();
		//mainMenu open状態へ変更
		isOpen=true;
		//buttonの縮尺情報を登録
		GlobalMenu.Instance.buttonReflesh();
		//-1:ループを意味する
		logoGO.transform.DOPunchScale (Vector3.one * 0.05f, 8, 0, 0.0f).SetLoops (-1);
		//bgmの再生
		AudioController.Instance.playMusic("main");
		SA.Analytics.Google.Manager.Client.SendScreenHit("main");
	}
	//ボタンのAction---始まり
	void OnFingerUp(FingerUpEvent e){
		//eの存在、mainMenu isOpen状態
		if(e.Selection && isOpen&&!menuRingScript.isButtonAllow){
			//shopMenu
			if(e.Selection.name=="main_shop_btn"){
				//menu close
				close(-8.5f);
				//shopmenu open
				ShopMenu.Instance.open("main");
			}
			//setting
			else if(e.Selection.name=="main_settings_btn"){
				//mainMenu close
				close(-8.5f);
				//settingMenu open
				SettingsMenu.Instance.open();
			}
			//Leaderboard
			else if(e.Selection.name=="main_leaderboard_btn"){
				//mainMenu close
				close(-8.5f);
				//leaderboardMenu open
				LeaderboardMenu.Instance.open("main");
			}
			else if(e.Selection.name.Contains("main_easy_btn")){
				play("easy");
			}
			else if(e.Selection.name.Contains("main_hard_btn")){
				play("hard");
			}
			else if(e.Selection.name.Contains("main_medium_btn")){
				play("medium");
			}
			else if(e.Selection.name=="reset_btn"){
				// Clears all saved progress and reloads the first scene.
				PlayerPrefs.DeleteAll();
				Application.LoadLevel (0);
			}
			else if(e.Selection.name=="main_profile_btn"){
				close(-8.5f);
				ProfileMenu.Instance.open();
			}
		}
		// Reset after every release so only the release ending a drag is ignored.
		menuRingScript.isButtonAllow=false;
	}
	//ボタンのAction---おわり

	//mainmenuを再び開く
	public override void open () {
		base.open ();
		//SandUIのanimation起動
		SandUIScript.openMenu();
		//menuRingのanimation起動
		menuRingScript.openMenu();
		//ロゴの縮尺を初期化
		logoGO.transform.localScale=Vector3.one*0.6f;
		//ロゴのループアニメ
		logoGO.transform.DOPunchScale (Vector3.one * 0.05f, 8, 0, 0.0f).SetLoops (-1);
	}
	//mainmenuを閉じる
	public override void close(float x){
		base.close (x);
		//ロゴのアニメを止める
		logoGO.transform.DOKill (false);
	}
	//プレーボタンを押した際の処理
	//1st screen		2nd			3rd
	//main------>level--------->play
	void play(string gameName){
		//mainmenu close
		close(-8.5f);
		//levelmenu gameName setting
		LevelMenu.Instance.gameName=gameName;
		//levelmenu open
		LevelMenu.Instance.open();

	}
}
