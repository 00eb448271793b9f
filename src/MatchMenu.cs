/*
 * Starts hidden; a tap on "_back_btn" while open closes it, and every close brings the main menu
 * back.
 */
using UnityEngine;

public class MatchMenu : MenuTop {
	//グローバル
	public static MatchMenu Instance;
	
	//instanceに現在のスクリプトを保存
	void Awake() {
		Instance = this;
		gameObject.SetActive(false);
	}
	//オブジェクトTap時の処理
	void OnFingerUp(FingerUpEvent e){
		//eの存在、isOpen状態
		if(e.Selection && isOpen && e.Selection.name=="_back_btn"){
				close(8.5f);
		}
	}
	//閉じる時に起動
	public override void close(float x){
		base.close(x);
		//mainmenuを全面に出す
		MainMenu.Instance.open();
	}
}
