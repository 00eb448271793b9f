/*
 * Runs the leaderboard screen, whose tabs are sprite buttons. A tap or a horizontal swipe goes
 * through loadLeaderboard, which highlights the tab with selectButton, records its new rest scale
 * in GlobalMenu and asks the scroller to load that board. The small tabs belong to the global
 * board, so picking one also highlights the global normal tab and shows globalButtonParent.
 * leaderboardI is a 1-based cursor into listNameArr that taps keep in step, so swipes continue
 * from the selected tab.
 */
using UnityEngine;
using DG.Tweening;
using SA.Analytics.Google;
using System.Collections.Generic;

public class LeaderboardMenu : MenuTop {
	public static LeaderboardMenu Instance;

	//global button object
	public GameObject globalButtonParent;
	//アクティブ時のボタンSprite配列
	public Sprite[] activeButtonSpriteArr;
	//small listボタン配列
	public List<SpriteRenderer> buttonSmallSRList=new List<SpriteRenderer>();
	//normal listボタン配列
	public List<SpriteRenderer> buttonNormalSRList=new List<SpriteRenderer>();
	//前に押したボタンの名前
	string prevDownName=string.Empty;
	//最初からsmallは初期でもsmallのactiveボタンであるので、起動
	string prevSmallDownName="leaderboard_all_time_small_fb_btn";

	/// <summary>
	/// Menu to reopen on close; only "main" and "endgame" reopen anything.
	/// </summary>
	private string whichMenu="main";

	//左右スワイプ時に切り替えるボタン名の配列
	List<string> listNameArr=new List<string>(new string[]
		{
			"leaderboard_friends_normal_fb_btn",
			"leaderboard_country_normal_fb_btn",
			"leaderboard_all_time_small_fb_btn",
			"leaderboard_montly_small_fb_btn",
			"leaderboard_weekly_small_fb_btn",
			"leaderboard_daily_small_fb_btn"});
	//listNameArr.count+-
	int leaderboardI=3;

	/// <summary>
	/// swipe(3) selects listNameArr[2], the all-time small tab, before the object is hidden, so the
	/// first open already shows that tab highlighted.
	/// </summary>
	void Awake(){
		Instance=this;
		//first start menu is smallLeaderboard Btn => all time
		//起動時のsmallLeaderboardは_small_alltime_fb_btnボタンであるので、
		//起動。
		swipe (leaderboardI);
		//プレハブ化されているので、まずは非表示
		gameObject.SetActive(false);
	}
	//touch event

	void OnFingerUp(FingerUpEvent e){
		if(e.Selection && isOpen){
			if(e.Selection.name=="leaderboard_back_btn"){
				close (8.5f);
			}else if(e.Selection.name=="leaderboard_login_btn"){
				FacebookConnect.Instance.Login();
			}else if(e.Selection.name.Contains("_normal_fb_btn") || e.Selection.name.Contains("_small_fb_btn")){
				loadLeaderboard (e.Selection.name);
			}
		}
	}

	//nameTypeを基に基準に処理
	void loadLeaderboard(string nameType){
		// v is true for the global tab and every small tab, the cases where the small sub-tabs
		// must be visible.
		bool v=("leaderboard_global_normal_fb_btn"==nameType||nameType.Contains("_small_fb_btn"));
		globalButtonParent.SetActive(v);
		//ボタンの種類がnormalボタンであれば
		if(nameType.Contains("_normal_fb_btn")){
			AudioController.Instance.playSound("leaderboardButtonDown");
			//前に押したボタンの縮尺を戻す
			GlobalMenu.Instance.changeScale (prevDownName, Vector3.one*0.35f);
			//prevDownNameに押したnormalボタンを保存
			prevDownName=nameType;
			selectButton (false, nameType);
			// Choosing the global normal tab loads the last chosen small tab's board
			// (prevSmallDownName) rather than one named after the global tab.
			EnhancedScrollerLeaderboard.MultipleCellTypesDemo.Instance.LoadData (!v ? nameType : prevSmallDownName);
		}else if(nameType.Contains("_small_fb_btn")){
			AudioController.Instance.playSound("leaderboardButtonDown");
			//前に押したボタンの縮尺を戻す
			GlobalMenu.Instance.changeScale (prevDownName, Vector3.one*0.35f);
			prevSmallDownName=prevDownName=nameType;
			// The global name is not in listNameArr, so only the second call moves leaderboardI.
			selectButton (false, "leaderboard_global_normal_fb_btn");
			selectButton (true, nameType);
			EnhancedScrollerLeaderboard.MultipleCellTypesDemo.Instance.LoadData (nameType);
		}
	}
	//nameTypeでリストから検索(name比較)し、
	//選択したボタンを表示する
	void selectButton(bool isSmall,string nameType){
		SpriteRenderer spriteR =(!isSmall)?buttonNormalSRList.Find(x=>x.name==nameType):buttonSmallSRList.Find(x=>x.name==nameType);
		//スワイプ用のindexを選択したボタンに合わせる
		if(listNameArr.Exists(x=>x==nameType)){
			// Stored 1-based to match swipe(i), which reads listNameArr[i-1].
			leaderboardI=listNameArr.IndexOf(nameType)+1;
		}
		if(spriteR!=null){
			// Every tab in the same list drops back to the idle size, sprite and depth before the
			// chosen one is raised.
			foreach(SpriteRenderer item in (!isSmall)?buttonNormalSRList:buttonSmallSRList){
				item.transform.DOScale (Vector3.one * 0.35f, 0.15f);
				item.sprite=activeButtonSpriteArr[(!isSmall)?0:2];
				item.transform.DOLocalMoveZ (0, 0);
			}
			//押したボタンは手前の位置にする
			GlobalMenu.Instance.changeScale (nameType, Vector3.one * 0.45f);
			// Clears GlobalMenu's held button, so callbacks of its pending press animation no
			// longer restore a scale.
			GlobalMenu.Instance.buttonReset ();
			// Stops any press punch still running so it cannot fight the 0.45 scale tween.
			spriteR.transform.DOKill (false);
			spriteR.transform.DOScale (Vector3.one * 0.45f, 0.15f);
			spriteR.transform.DOLocalMoveZ (-1, 0);
			//押したボタンのSpirte change action
			spriteR.sprite=activeButtonSpriteArr[(!isSmall)?1:3];
		}
	}
	//prevNameは閉じた後に戻るメニュー
	public void open(string prevName){
		whichMenu=prevName;
		base.open ();
		FacebookConnect.Instance.meFriendScoreUpdate ();
		WorldConnect.Instance.meCounrtyWorldScoreUpdate ();
		EnhancedScrollerLeaderboard.MultipleCellTypesDemo.Instance.LoadData ("leaderboard_all_time_small_fb_btn");
	}
	public override void close(float x){
		base.close (x);
		// Any other whichMenu value reopens no menu.
		if (whichMenu == "main") {
			MainMenu.Instance.open ();
		} else if (whichMenu == "endgame") {
			EndGameMenu.Instance.open();
		}
	}

	//左右スワイプでリーダーボードを切り替える
	void OnSwipe(SwipeGesture gesture){
		FingerGestures.SwipeDirection direction = gesture.Direction;
		//右からのスワイプの場合
		if(direction == FingerGestures.SwipeDirection.Left) {
			AudioController.Instance.playSound("slide");
			leaderboardI++;
			// Wraps at both ends: with six names, a left swipe from 6 goes to 1 and a right swipe
			// from 1 goes to 6.
			if(leaderboardI>listNameArr.Count){
				leaderboardI=1;
			}
			swipe(leaderboardI);
		}
		//左からのスワイプの場合
		else if(direction == FingerGestures.SwipeDirection.Right) {
			AudioController.Instance.playSound("slide");
			leaderboardI--;
			if(leaderboardI<1){
				leaderboardI=listNameArr.Count;
			}
			swipe(leaderboardI);
		}
	}
	//左右スワイプで
	void swipe(int i){
		loadLeaderboard (listNameArr [i-1]);
	}
}
