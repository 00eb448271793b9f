/*
 * Runs the in-app store: it connects the UM_InAppPurchaseManager billing client, fills price
 * labels, starts purchases and grants rewards. Start indexes the label TextMeshes by object name.
 * A delayed coroutine then connects, hides ads if their removal was bought or recorded in
 * PlayerPrefs, and schedules menuCreate. Each handler subscribes just before its call and
 * unsubscribes on its first callback. While the coinDiscount key exists and is not "done", product
 * ids swap between their plain and "_discount" forms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnionAssets.FLE;
using TMPro;

public class InAppPurchaseShop: MonoBehaviour
{
    public static InAppPurchaseShop Instance;

    public Dictionary<string, TextMesh> pieceTextDic = new Dictionary<string, TextMesh>();	
    public List<TextMesh> pieceTextList = new List<TextMesh>();

	public GameObject removeAdsBtnObj;

    public GameObject restorePurchasesBtnObj;

    void Awake()
    {
        Instance = this;
    }

	void Start ()
    {
        // Add throws on duplicate names, so each label object needs a distinct name matching a
        // product id.
        foreach (TextMesh tm in pieceTextList)
            pieceTextDic.Add(tm.name, tm);
		restorePurchasesBtnObj.SetActive (false);
        StartCoroutine(start());
    }


    IEnumerator start()
    {
        yield return new WaitForSeconds(0.1f);
        //connect to in-game purchase API before we do anything
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
        UM_InAppPurchaseManager.Client.Connect();

        //if ad removed
        if (UM_InAppPurchaseManager.instance.IsProductPurchased("anime_quizz_remove_ads") || PlayerPrefs.HasKey("anime_quizz_remove_ads"))
        {
            PlayerPrefs.SetString("anime_quizz_remove_ads", "anime_quizz_remove_ads");
            removeAds();
        }

        // menuCreate also runs after a successful connection, so the labels can be filled twice.
        Invoke("menuCreate", 0.5f);       
    }

    void removeAds()
    {
        ADS.Instance.adMobBannerScript.gameObject.SetActive(false);
        restorePurchasesBtnObj.SetActive(false);
        removeAdsBtnObj.SetActive(false);
        ADS.Instance.HideBanner();
    }

    void menuCreate()
    {
        // Example with the discount active: product "x" fills label "x_discount" and product
        // "x_discount" fills label "x". Without it, ids map to themselves, only plain labels are
        // activated, and every matching label still gets its price.
        bool isDiscount = PlayerPrefs.HasKey("coinDiscount") && PlayerPrefs.GetString("coinDiscount") != "done";
        foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
        {
            string productID = product.id;
            if (isDiscount)
                productID = product.id.Contains("_discount") ? product.id.Replace("_discount", string.Empty) : product.id + "_discount";
            if (pieceTextDic.ContainsKey(productID))
            {
                if (isDiscount)
                    pieceTextDic[productID].gameObject.SetActive(true);
                else
                    if (!productID.Contains("_discount"))
                        pieceTextDic[productID].gameObject.SetActive(true);
                pieceTextDic[productID].text = product.LocalizedPrice;
            }
        }   
    }

    public void menuButtonDown(string id,bool isDiscount)
    {
        // Same swap as menuCreate; when both conditions hold, the id is still swapped only once.
        if(isDiscount || (PlayerPrefs.HasKey("coinDiscount") && PlayerPrefs.GetString("coinDiscount") != "done"))
            id = id.Contains("_discount") ? id.Replace("_discount", string.Empty) : id + "_discount";
        // The handler removes itself on its first call.
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        UM_InAppPurchaseManager.instance.Purchase(id);
    }
    
    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

        if (result.isSuccess)
        {
            Debug.Log("Connected");
            Invoke("menuCreate", 0.3f);
        }
        else
        {
            Debug.Log("Failed to connect");
        }
    }
    
    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;

        if (result.isSuccess)
        {
            Debug.Log("Product " + result.product.id + " purchase Success");
            // While the discount is active, a plain id gains the "_discount" suffix; an id that
            // already has it passes unchanged.
            string productIDLoc = result.product.id + ((!result.product.id.Contains("_discount") && PlayerPrefs.HasKey("coinDiscount") && PlayerPrefs.GetString("coinDiscount") != "done") ? "_discount" : string.Empty);
            Debug.Log("Product " + productIDLoc + " purchase Success");
            //add purchased coin amount here
            purchaseSuccess(productIDLoc);
            // Rerunning start reconnects the client and rebuilds the price labels.
            StartCoroutine(start());
            AudioController.Instance.playSound("gainMoney");
        }
        else
        {
            Debug.Log("Product " + result.product.id + " purchase Failed");
        }
    }

    public void purchaseSuccess(string productID)
    {
        // Ids not listed leave increment at 0, so no coins are granted; remove_ads is handled
        // without coins.
        int increment = 0;
        switch (productID)
        {
            case "anime_quizz_remove_ads":
                PlayerPrefs.SetString("anime_quizz_remove_ads", "anime_quizz_remove_ads");
                removeAds();
                break;
            case "anime_quizz_money_1":
                increment = 500;
                break;
            case "anime_quizz_money_2":
                increment = 2250;
                break;
            case "anime_quizz_money_3":
                increment = 10000;
                break;
            case "anime_quizz_money_4":
                increment = 25000;
                break;
            case "anime_quizz_money_5":
                increment = 50000;
                break;
            case "anime_quizz_money_6":
                increment = 125000;
                break;
            case "shop_facebook_btn":
                increment = 200;
                break;
            case "shop_twitter_btn":
                increment = 200;
                break;
        }
        if (increment > 0)
        {
            // The counter animates from the old balance, which is read before the next line saves
            // the new total.
            StartCoroutine(ShopMenu.Instance.textInc(ShopMenu.Instance.moneyTextMeshPro, PlayerPrefs.GetInt("money"), increment));
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + increment);
            ShopMenu.Instance.gainMoneyParticle.Play();
        }
    }
}
