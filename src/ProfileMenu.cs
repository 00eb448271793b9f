/*
 * A profile panel whose open fills in the saved name ("You" when none is stored), the money, and
 * the high score. The high score is read under the key whose name is itself stored as
 * highScoreName. Back slides the panel out to x 8.5 and reopens MainMenu.
 */
using UnityEngine;
using TMPro;

public class ProfileMenu : MenuTop {
	public static ProfileMenu Instance;
	public TextMeshPro nameTextMeshPro, moneyTextMeshPro, highScoreTextMeshPro;

	void Awake(){
		Instance = this;
		gameObject.SetActive(false);
	}
	void OnFingerUp(FingerUpEvent e){
		if(e.Selection && isOpen && e.Selection.name == "profile_back_btn"){
			close(8.5f);
			MainMenu.Instance.open();
		}
	}
	public override void open(){
		base.open();
		nameTextMeshPro.text = PlayerPrefs.HasKey("meFBUserName") ? PlayerPrefs.GetString("meFBUserName") : "You";
		moneyTextMeshPro.text = PlayerPrefs.GetInt("money").ToString();
		highScoreTextMeshPro.text = ((int)PlayerPrefs.GetFloat(PlayerPrefs.GetString("highScoreName"))).ToString();
	}
}
