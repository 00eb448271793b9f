using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Shared press feedback for every button: records each button's resting scale by object name,
/// punches it on finger down and up, and restores that scale when the tween ends or is killed.
/// </summary>
public class GlobalMenu : MonoBehaviour {
	//共通メニュー
	public static GlobalMenu Instance;
	public SpriteRenderer backgroundSpriteRenderer;

	private GameObject[] buttonAllGO=null;
	private GameObject[] buttonLatterAllGO=null;

	private GameObject downGO;
	/// <summary>
	/// Keyed by GameObject name, so two buttons with the same name share one resting scale.
	/// </summary>
	private Dictionary<string,Vector3> buttonFirstScaleAll=new Dictionary<string,Vector3>();
	private List<string> buttonLatterAllNameList=new List<string>();
	private bool upAnim=false;

	private string tagName=string.Empty;
	// Use this for initialization
	void Awake(){
		Instance=this;
	}
	//button毎に変動
	//指定の大きさ
	public void changeScale (string btnName, Vector3 scale)
	{
		
		// Only updates names already registered; an unknown name is ignored rather than added.
		if (buttonFirstScaleAll.ContainsKey (btnName))
		{
			buttonFirstScaleAll[btnName]=scale;
		}
	}
	//button再呼び出し
	//初期化はそのままbuttonを検索してくるだけなので、起動する際は
	//共通メニューがSetActiveが有効の場合はすぐにbuttonReflesh();を起動する
	//ない場合は、setActiveをしたメニューに任せる。
	public void buttonReflesh(){
		//キーをクリア
		buttonFirstScaleAll.Clear ();
		//buttonTagを持ったオブジェクトを検索
		buttonAllGO=GameObject.FindGameObjectsWithTag("button");
		// Rebuilds the whole table from objects tagged "button"; anything registered by the tag
		// overload is cleared too.
		foreach (var item in buttonAllGO)
		{
			//Vector3の静的情報を登録
			//ClearしたのでContainsKeyはないが、ちゃんと追加のみで修正はしない
			//修正は違うメソッドを使用するため
			if (!buttonFirstScaleAll.ContainsKey(item.name))
			{
				buttonFirstScaleAll.Add(item.name,item.transform.localScale);
			}
		}
	}
	public void buttonReflesh(string tagName){
		//リストに保存してある要素をDictionaryからRemove
		foreach (var item in buttonLatterAllNameList)
		{
			// Removes only names the previous tag scan added, so scales for "button"-tagged
			// objects survive a rescan of the other tag.
			buttonFirstScaleAll.Remove (item);
		}
		//リストをクリア
		buttonLatterAllNameList.Clear ();
		//指定したTagを持ったオブジェクトを検索
		buttonLatterAllGO=GameObject.FindGameObjectsWithTag(tagName);
		foreach (var item in buttonLatterAllGO)
		{
			//Vector3の静的情報を登録
			//Clearしてないので通常はContainsKeyでfalse
			if (!buttonFirstScaleAll.ContainsKey(item.name))
			{
				buttonFirstScaleAll.Add(item.name,item.transform.localScale);
				//次回のRemove用に名前を保存
				buttonLatterAllNameList.Add(item.name);
			}
		}
	}
	//tapの処理
	void OnFingerDown(FingerDownEvent e){
		//Finger0でのみ処理をさせている
		// buttonタグがついているものだけに適用する

		if(e.Selection && e.Finger.ToString()=="Finger0"&& e.Selection.tag.Contains("button") && buttonFirstScaleAll.ContainsKey(e.Selection.name)){
			AudioController.Instance.playSound("buttonDown");
			downGO= e.Selection.gameObject;
			tagName=downGO.tag;
			downGO.transform.DOKill (false);
			// The callbacks restore only while the object pressed here is still the held button; after
			// a later press or buttonReset they do nothing.
			GameObject pressedGO = downGO;
			downGO.transform.DOPunchScale (buttonFirstScaleAll [downGO.name] * 0.1f, 0.4f, 10, 1.0f).OnComplete (() => {
				if (downGO == pressedGO) downAnimComplete(pressedGO.name);
			}).OnKill (() => {
				if (downGO == pressedGO) downAnimKill (pressedGO.name);
			});
		}
	}
	//tapアニメを殺す
	void downAnimKill(string downName){
		buttonScaleReset (downName);
	}
	//tapアニメが完了
	void downAnimComplete(string downName){
		buttonScaleReset (downName);
	}
	//初期の大きさにしている
	void buttonScaleReset(string downName){
		// Checks downGO's name but reads the scale under downName; every caller passes the name of
		// downGO as it stands, so the two agree.
		if (buttonFirstScaleAll.ContainsKey (downGO.name)){
			downGO.transform.localScale = buttonFirstScaleAll [downName];
		}
	}
	//tapを離した時
	void OnFingerUp(FingerUpEvent e){
		// Only objects tagged exactly "button" get the release bounce; other tags matched by
		// Contains on press still get the press punch.
		if(tagName=="button" && downGO != null && !upAnim){
			downGO.transform.DOKill (false); //tapアニメを殺す
			buttonScaleReset (downGO.name); //tap時の縮尺に戻す
			if (buttonFirstScaleAll.ContainsKey (downGO.name)){
				// upAnim stays true from the start of this tween until it completes or is killed,
				// blocking a second release bounce meanwhile. Its end resets only the button it bounced,
				// not one pressed since.
				GameObject upGO = downGO;
				downGO.transform.DOPunchScale (buttonFirstScaleAll [downGO.name] * 0.1f, 0.6f, 10, 1.0f).OnStart (upAnimStart).OnComplete (() => {
					if (downGO == upGO) upAnimComplete(upGO.name);
				}).OnKill (upAnimKill);
			}
		}
	}



	//-----------以下すべてtap後--------------
	//---------------起動---------------
	void upAnimStart(){
		upAnim=true;
	}

	//----------tapアニメが完了---------------
	void upAnimComplete(string downName){
		buttonScaleReset (downName); //初期の縮尺に戻す
		upAnimKill ();
		buttonReset ();
	}


	//---------tapアニメを殺す---------------
	void upAnimKill(){
		upAnim=false;
	}
	/// <summary>
	/// Forgets the pressed button so a following finger up plays no bounce.
	/// </summary>
	public void buttonReset(){
		downGO = null;
		tagName = string.Empty;
	}
	public void closeKill(){
		if(downGO!=null){
			downGO.transform.DOKill (false);//tapアニメを殺す
			buttonScaleReset (downGO.name); //初期の縮尺に戻す
		}
	}
	//全てのボタンのColliderの有効/無効を切り替える
	public void buttonStateCollider(bool state){
		// Throws if buttonReflesh() has never run, since buttonAllGO starts null.
		foreach (var item in buttonAllGO)
		{
			Collider2D col=item.GetComponent<Collider2D>();
			if(col!=null){
				col.enabled=state;
			}
		}
	}
	//構造は上と同じ
	public void buttonStateCollider(bool state,string tagName){
		// The tagName argument is not used; this acts on whatever the last tag scan found.
		foreach (var item in buttonLatterAllGO)
		{
			Collider2D col=item.GetComponent<Collider2D>();
			if(col!=null){
				col.enabled=state;
			}
		}
	}
}
