/*
 * Runs the main menu's six-button ring, one button every 60 degrees. Dragging below world y -0.5
 * rotates it freely; on release or swipe, ringTurn snaps it to a slot, shrinks the old front
 * button, enlarges the new one, records both scales in GlobalMenu and moves the SandUI display
 * onto the front button. FixedUpdate eases the ring toward rotationMenuRing whenever no drag is
 * under way. isButtonAllow is raised during a drag so MainMenu ignores the finger-up ending it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class MenuRing : MonoBehaviour {
	//基本60度
	public GameObject[] buttonArr;

	//キャラを置くボタンのindex候補
	List<int> changeList;

	/// <summary>
	/// Index of the button holding the character, -1 until charChange first runs.
	/// </summary>
	int indexChange=-1;
	//基本60度
	int[] angleRingArr={0,60,120,180,240,300};

	//回した場合を判断。
	//trueの間はボタンのActionを行わない
	public bool isButtonAllow;
	//負の数
	int[] negativeRingArr={1,1,-1,1,-1,1};
	//現在のindex
	int ringIndex=5;
	//現在の角度
	float angleMenuRing=300;
	//回しているか
	bool isStartRing;
	//過去の位置
	float prevPosX;
	//移動回数
	int touchCount;
	//移動回数の基準
	int touchCountCont=6;
	//tap開始時の角度
	float startAngle=300;
	//目標の回転
	Quaternion rotationMenuRing;
	//回している方向
	bool isRight;
	//指で回したと判断したか
	bool isFingerUp;
	/// <summary>
	/// Index 5, at 300 degrees, starts at the front, so it alone starts enlarged.
	/// </summary>
	void Awake(){
		//全面に出ているオブジェクトのzoom		
		buttonArr[ringIndex].transform.localScale=new Vector3(1.2f,1.2f,1);

	}

	public void openMenu(){
		timeChange ();
		charChange ();
	}
	//現在と一つ前のindex以外のボタンにキャラをランダムに置く

	void charChange(){
		// Excludes the front button and the one before it, wrapping 0 to 5: with ringIndex 0 the
		// character lands on one of buttons 1 to 4.
		changeList=new List<int>(new int[]{0,1,2,3,4,5});
		int r=ringIndex;
		changeList.Remove(r);
		r=ringIndex-1;
		r=r>=0?r:5;
		changeList.Remove(r);
		indexChange=changeList[Random.Range(0,changeList.Count)];
		//キャラを選んだボタンの子にする
        MainMenu.Instance.charMenuAnimationScript.transform.parent=buttonArr[indexChange].transform;
        MainMenu.Instance.charMenuAnimationScript.transform.localPosition=new Vector3(0,1.7f,1);
        MainMenu.Instance.charMenuAnimationScript.transform.localScale=new Vector3(1.1f,1.1f,1);
		//ランダムなアニメーション
		MainMenu.Instance.charMenuAnimationScript.start(Random.Range(0,4));
        MainMenu.Instance.charMenuAnimationScript.transform.localEulerAngles=Vector3.zero;
	}
	//時間表示を現在のボタンの子にする
    void timeChange(){
        MainMenu.Instance.SandUIScript.gameObject.transform.parent = buttonArr[ringIndex].transform;
        MainMenu.Instance.SandUIScript.gameObject.transform.localPosition = new Vector3(2.3f, 0.2f, -2);
        MainMenu.Instance.SandUIScript.gameObject.transform.localScale=Vector3.one;
        MainMenu.Instance.SandUIScript.gameObject.transform.localEulerAngles = MainMenu.Instance.SandUIScript.rotation;
    }
	/// <summary>
	/// Moves the ring to x -7 and targets 180 degrees, then after 0.7 seconds retargets 0, so
	/// FixedUpdate eases it round.
	/// </summary>
	IEnumerator waitMenuRing(){
		transform.position=new Vector3(-7,transform.position.y,transform.position.z);
		rotationMenuRing=Quaternion.Euler(new Vector3(0,0,180));
		yield return new WaitForSeconds(0.7f);
		rotationMenuRing=Quaternion.Euler(new Vector3(0,0,0));
	}

	//回してない場合
	void FixedUpdate(){
		// A factor of 7 * fixedDeltaTime, 0.14 at a 0.02 second step, closes that share of the
		// remaining angle each step.
		if(!isStartRing){
			//目標の回転へ 7 ＊ time.delta で近づける
			transform.rotation=Quaternion.Slerp(transform.rotation,rotationMenuRing,7*Time.fixedDeltaTime);
		}
	}

	void OnFingerMove(FingerMotionEvent e){
		Vector3 vm=Camera.main.ScreenToWorldPoint(e.Finger.Position);
		touchCount++;
		// The first six move events of a touch are ignored, so small jitter before a drag does not
		// turn the ring.
		if(vm.y<-0.5f && touchCount>touchCountCont){
			if(vm.x>prevPosX){
				// Both branches use the signed delta: 50 pixels right lowers the angle by 7
				// degrees.
				angleMenuRing-=0.14f*e.Finger.DeltaPosition.x;
				isRight=true;
				isButtonAllow=isStartRing=true;
				transform.rotation = Quaternion.Euler(new Vector3(0,0,angleMenuRing));
			}
			else if(vm.x<prevPosX){
				angleMenuRing-=0.14f*e.Finger.DeltaPosition.x;
				isRight=false;
				isButtonAllow=isStartRing=true;
				transform.rotation = Quaternion.Euler(new Vector3(0,0,angleMenuRing));
			}
			prevPosX=vm.x;
		}
	}
	//tap状態
	void OnFingerDown(FingerDownEvent e){
		startAngle=angleMenuRing;
		isFingerUp=false;
	}
	//tap終了状態
	void OnFingerUp(FingerUpEvent e){
		touchCount=0;
		//threshold
		if(isStartRing){
			//12度より多く回したら、回ったと判断する
			isFingerUp=Mathf.Abs(startAngle-angleMenuRing)>12;
			// A drag over 12 degrees turns one slot its way; a smaller one calls ringTurn(false),
			// snapping back to the current slot.
			ringTurn(isFingerUp);
		}
	}

	void OnSwipe(SwipeGesture gesture){
		//ray
		Vector3 v=Camera.main.ScreenToWorldPoint(gesture.Position);
		//yは-0.5より
		if(v.y<-0.5f&&!isFingerUp){
			FingerGestures.SwipeDirection direction = gesture.Direction;
			//右からのスワイプの場合
			if(direction == FingerGestures.SwipeDirection.Left) {
				//回る方向
				isRight=false;
				//方向値を与え回らせる
				ringTurn(true);
			}
			//左からのスワイプの場合
			else if(direction == FingerGestures.SwipeDirection.Right) {
				//回る方向
				isRight=true;
				//方向値を与え回らせる
				ringTurn(true);
			}
		}
	}
	//回す時行動する
	//isTurnがtrueならindexを一つ進め、60度単位の位置に合わせる
	void ringTurn(bool isTurn){
		//負数
		int n=negativeRingArr[ringIndex];
		// A -1 in negativeRingArr flips the button on both axes, so index 2 shrinks to
		// (-0.9,-0.9,1).
		Vector3 v=new Vector3(n*0.9f,n*0.9f,1);
		//現在のボタンを縮小
		buttonArr[ringIndex].transform.DOKill(false);
		buttonArr[ringIndex].transform.DOScale(v,0.3f);
		//globalMenuでのスケールを変更して
		GlobalMenu.Instance.changeScale(buttonArr[ringIndex].name,v);
		// One slot per call, whatever the drag angle: isRight goes to the lower index, so 5
		// becomes 4 at 240 degrees.
		if(isTurn){
			//右に回った場合
			if(isRight){
				ringIndex--;
				if(ringIndex<0){
					ringIndex=5;
				}
			}else{
				ringIndex++;
				if(ringIndex>5){
					ringIndex=0;
				}
			}
		}
		//負数
		n=negativeRingArr[ringIndex];
		v=new Vector3(n*1.2f,n*1.2f,1);
		//新しいindexのボタンを拡大
		buttonArr[ringIndex].transform.DOKill(false);
		buttonArr[ringIndex].transform.DOScale(v,0.3f);
		GlobalMenu.Instance.changeScale(buttonArr[ringIndex].name,v);
		angleMenuRing=angleRingArr[ringIndex];
		rotationMenuRing=Quaternion.Euler(new Vector3(0,0,angleMenuRing));
		// Clearing isStartRing lets FixedUpdate ease the ring to the snapped angle.
		isStartRing=false;
		timeChange();
	}
}
