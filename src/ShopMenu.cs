/*
 * A shop panel that remembers which menu opened it. open(prevName) stores that name, shows the
 * saved money and plays the shop music; close plays the main music and reopens the stored menu.
 * Social buttons open their URL and report a purchase, and other names ending in _btn are treated
 * as products.
 */
using UnityEngine;
using TMPro;

public class ShopMenu : MenuTop {
	public static ShopMenu Instance;
	public TextMeshPro moneyTextMeshPro;
	public ParticleSystem gainMoneyParticle;
	public string facebookUrl = "https://www.facebook.com/";
	public string twitterUrl = "https://twitter.com/";

	//menu to return to on close
	string whichMenu = "main";

	void Awake(){
		Instance = this;
		gameObject.SetActive(false);
	}
	void OnFingerUp(FingerUpEvent e){
		if(e.Selection && isOpen){
			string btnName = e.Selection.name;
			if(btnName == "shop_back_btn"){
				close(8.5f);
			}else if(btnName == "shop_facebook_btn"){
				Application.OpenURL(facebookUrl);
				InAppPurchaseShop.Instance.purchaseSuccess(btnName);
			}else if(btnName == "shop_twitter_btn"){
				Application.OpenURL(twitterUrl);
				InAppPurchaseShop.Instance.purchaseSuccess(btnName);
			}else if(btnName.EndsWith("_btn")){
				//product buttons are named "<product id>_btn"
				string id = btnName.Substring(0, btnName.Length - "_btn".Length);
				// For example, "coins_btn" gives the id "coins"; an id not in pieceTextDic is
				// ignored.
				if(InAppPurchaseShop.Instance.pieceTextDic.ContainsKey(id))
					InAppPurchaseShop.Instance.menuButtonDown(id, false);
			}
		}
	}
	/// <summary>
	/// This is an overload, not an override, so the inherited open() leaves whichMenu unchanged and
	/// skips the money refresh and the music.
	/// </summary>
	public void open(string prevName){
		whichMenu = prevName;
		base.open();
		moneyTextMeshPro.text = PlayerPrefs.GetInt("money").ToString();
		AudioController.Instance.playMusic("shop");
	}
	public override void close(float x){
		base.close(x);
		AudioController.Instance.playMusic("main");
		if(whichMenu == "main"){
			MainMenu.Instance.open();
		}else if(whichMenu == "endgame"){
			EndGameMenu.Instance.open();
		}
	}
}
