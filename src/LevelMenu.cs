/*
 * Shows the levels of one game mode (gameName) as pages of up to 20 thumbnails in a four-wide
 * grid. open counts levels from the question data, finds the page holding the player's next level,
 * builds one container of rows, then calls refleshLevel once per page to reach it. Arrows and
 * swipes page with refleshLevel, which blocks further paging until levelMenuComplete runs 0.7
 * seconds later and re-registers button scales with GlobalMenu. Tapping a row opens GameMenu with
 * the row's "level-N-gameName" name.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;


public class LevelMenu : MenuTop {
	//global
	public static LevelMenu Instance;

	public GameObject levelRowPrefab; // levelのサムネイル
	public Sprite levelActiveSprite;
	public Sprite levelInactiveSprite;

	public GameObject leftArrowGO, rightArrowGO;

	public TextMeshPro pageTextMeshPro;

	public string gameName;

	//post-processing
	public ParticleSystem levelOpenParticle;
	public ParticleSystem levelEnterParticle;

	//isSwipe condition
	bool isSwipe;

	//levelpage numver pageCount pageMax
	int levelPage;
	/// <summary>
	/// '+' pages forward and '-' back; refleshLevel reads it, so callers set it first.
	/// </summary>
	public char direction = '+';

	public int levelCount;
	int pageMax;

	//status
	int levelActivePage;
	int activeLevel;

	//container
	GameObject container;
	//complete
	bool isLevelMenuComplete;
	//level name
	List <LevelRow>levelList=new List<LevelRow>();
	


	void Awake () {
		Instance = this;
		gameObject.SetActive( false );
	}

	//begining of Swipe
	void OnSwipe( SwipeGesture gesture ) {
		FingerGestures.SwipeDirection swipeDirection = gesture.Direction;
		//right
		if( isLevelMenuComplete && swipeDirection == FingerGestures.SwipeDirection.Left && rightArrowGO.activeSelf ) {
			AudioController.Instance.playSound("slide");
			isSwipe = true;
			direction = '+';
			refleshLevel( true );
		}//left
		else if( isLevelMenuComplete && swipeDirection == FingerGestures.SwipeDirection.Right && leftArrowGO.activeSelf ) {
			AudioController.Instance.playSound("slide");
			isSwipe = true;
			direction = '-';
			refleshLevel( true );
		}
	}
	//begining of Tap
	//back btn
	//left and right arrow btn
	void OnFingerUp( FingerUpEvent e ) {
		if( e.Selection && isOpen  ) {
			if( e.Selection.name == "level_back_btn" ) {
				close( 8.5f );
				MainMenu.Instance.open();
			} else if( isLevelMenuComplete && e.Selection.name == "level_arrowRight" ) {
				direction = '+';
				refleshLevel( true );
			} else if( isLevelMenuComplete && e.Selection.name == "level_arrowLeft" ) {
				direction = '-';
				refleshLevel( true );
			} else if( !isSwipe && e.Selection.name.Contains("level-") ) {
				GameMenu.Instance.open( e.Selection.name, false );
			}
		}
		isSwipe = false;
	}
	//基本情報格納
	public override void open() {
		levelPage = 0;
		try {
			// Integer division by five: 103 entries give 20 levels; any failure reading the data
			// leaves zero levels.
			levelCount = GameVersionControl.Instance.json["question"][gameName].AsArray.Count/5;
		} catch {
			levelCount = 0;
		}
		//1ページ20個で固定している
		//levelActivePageはplayerのlevelによってページが計算される。
		pageMax = Mathf.CeilToInt( levelCount/20f );
		pageTextMeshPro.text="1/"+pageMax.ToString();

		if( levelCount > 20 ) {
			rightArrowGO.SetActive( true );
		}
		//ゲーム毎にクリア済みのlevelを取得
		activeLevel = PlayerPrefs.GetInt("level-"+LevelMenu.Instance.gameName);
		//次に挑戦するstage番号
		if( levelCount > activeLevel ) {
			// The count of cleared levels becomes the next level to play unless all are cleared;
			// 45 cleared of 60 gives activeLevel 46, on page 3.
			activeLevel++;
		}
		//現在プレイヤーの基本ステージ番号によるページを計算。
		levelActivePage = Mathf.CeilToInt(activeLevel/20f);
		//コンテナーを作り、基本ステージのサムネイルを生成。
		createLevel( 1 == levelActivePage );
		//方向性キー
		direction = '+';
		//現在のページまでrefleshLevelでページを進める
		for( int i = 1 ; i < levelActivePage ; i++ ) {
			// For activeLevel 46 this runs createLevel(false), refleshLevel(false), then
			// refleshLevel(true); only the last step rewrites the rows.
			refleshLevel( i+1 == levelActivePage );
		}
		//back open anim
		base.open();
		//post-processing on
		levelOpenParticle.enableEmission = true;
		levelOpenParticle.Play( true );
	}

	//Levelのコンテナーを作り、その中にlevelRowを入れてlevelListに保存する
	void createLevel( bool isRun ) {
		AudioController.Instance.playSound("popupOpen");
		container = new GameObject();
		container.transform.parent = transform;

		float x = -1.5f;
		float y = 4.2f;

		//20なら20個を作るが、20以下の場合、その数によって生成するLevelのthumbnailの数を選択
		int max = ( levelCount < 20 ? levelCount : 20 );
		// Four per line: x starts at -1.5 and steps by 1, and y drops 1.6 before each line, so the
		// first line sits at y 2.6.
		for( int i = 0 ; i < max ; i++ ) {
			if( i%4 == 0 ) {
				x = -1.5f;
				y += -1.6f;
			}
			levelList.Add( Instantiate( levelRowPrefab, new Vector3( x, y, -1 ), Quaternion.identity ).GetComponent<LevelRow>() );
			// Indexing by i needs levelList to be empty here; close clears it.
			levelList[ i ].name = "level-" + ( i+1 ) + "-"+gameName;

			if( isRun ) {//このページが現在のページであれば、行動。
				levelList[ i ].index = (i+1);
				levelList[ i ].start( activeLevel == i+1 );
			}
			levelList[i].transform.parent=container.transform;
			x++;
			}
		container.transform.localPosition=new Vector3( 0 , 0 , 0);
		Invoke( "levelMenuComplete", 0.7f ); //levelmenu container refleshLevel complete
	}

	//ページを切り替える
	void refleshLevel( bool isRun ) {
		AudioController.Instance.playSound("popupOpen");
		isLevelMenuComplete = false;
		GlobalMenu.Instance.buttonReset ();

		int start = 1;
		int end = 20;

		// levelCount/20 is integer division, so max counts full pages only: 45 levels give 2, and
		// 40 give 2.
		int max = Mathf.CeilToInt( levelCount/20 );

		//右へ移動
		if( direction == '+' ) {
			levelPage++;
			//最後のページなら右矢印を非表示にする
			bool isCeiling = levelCount % 20 == 0;
			// With 45 levels, moving to page 2 meets levelPage >= max, so end becomes 45 % 20 = 5
			// and the right arrow hides; with 40 there is no partial page, so page 1 already hits
			// max - 1 and end stays 20.
			if( levelPage >= max || ( isCeiling && levelPage >= max - 1 ) ) {
				if( !isCeiling ) {
					levelPage = max;
					end = levelCount % 20;
				}
				rightArrowGO.SetActive( false );
			}
			leftArrowGO.SetActive( true );
			//左へ移動
		} else if( direction == '-' ) {
			//現在左のページに移動する。
			levelPage--;
			// A step back always leaves a page to the right, so the right arrow returns; page 0
			// hides the left one.
			if( levelPage <= 0 ) {
				levelPage = 0;
				leftArrowGO.SetActive( false );
			}
			rightArrowGO.SetActive( true );
		}
		//初期値
		start = levelPage * 20 + 1;
		// end is one past the page's last level: page 2 of 45 gives start 41 and end 46, so rows
		// 41 to 45 show and the other 15 hide.
		end += start;

		// With isRun false only the page counter and arrows move; rows keep their old names.
		if( isRun ) {
			foreach( LevelRow row in levelList ) {
				if( end > start ) {
					row.gameObject.SetActive( true );
					row.name = "level-" + start + "-" + gameName;
					row.index = start;
					row.start( activeLevel == start );
				} else {
					row.gameObject.SetActive( false );
				}
				start++;
			}
		}
		//current page/num of atachivement pages
		pageTextMeshPro.text=(levelPage+1).ToString()+"/"+pageMax.ToString();
		Invoke ("levelMenuComplete", 0.7f); //levelmenu container refleshLevel complete

		//post-processing
		levelOpenParticle.Play (true);
	}

	void levelMenuComplete() {
		//refleshLevel or createLevel complete anim wait 
		isLevelMenuComplete = true;
		// Re-registers every button-tagged object's rest scale so GlobalMenu's press animations
		// cover the new rows.
		GlobalMenu.Instance.buttonReflesh ();
	}

	//閉じる時に起動
	public override void close(float x){
		// Destroying the container removes all rows; clearing levelList keeps createLevel's
		// index-based access right on the next open.
		base.close(x);
		//コンテナ破棄
		Destroy(container);
		//リストから要素削除
		levelList.Clear();
		//スワイプの矢印ボタンを非表示にする
		rightArrowGO.SetActive(false);
		leftArrowGO.SetActive(false);
	}
}
