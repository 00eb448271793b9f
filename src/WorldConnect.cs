/*
 * Keeps five leaderboards (world all-time, day, week, month and country) as dictionaries of
 * FacebookRow. It fills them first from a cached JSON file, then from the score server. start
 * loads the cache, asks for the player's two-letter country code to show a flag, and fetches fresh
 * scores, whose raw text is cached again. writeCountryWorld parses either source, then
 * meCounrtyWorldScoreUpdate adds the player's own row, sorts and numbers each board, and calls
 * scoreIndexCont to patch the player's rank. worldReq sends JWT-signed requests built from
 * PlayerPrefs, and worldReturnReq writes the returned ranks, scores and period counters back into
 * PlayerPrefs before rebuilding the boards.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using JWT;
using SimpleJSON;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;

using Facebook.Unity;
using System.Text.RegularExpressions;

public class WorldConnect : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so other components can reach the live instance only after this object has
	/// woken.
	/// </summary>
	public static WorldConnect Instance;

	/// <summary>
	/// Receives the country flag sprite loaded in start.
	/// </summary>
	public SpriteRenderer flagObj;

	/// <summary>
	/// The same key signs outgoing payloads in worldReq and verifies the server's signed reply, so
	/// it must match the server's key.
	/// </summary>
	private string scoreSecretKey 	= "YOUR_SCORE_SECRET_KEY";
	public string url = "http://203.0.113.10:8088";
	public string countryUrl = "http://countryapi.example/api/country";

	/// <summary>
	/// Guard that lets resetDay run its body only once per instance.
	/// </summary>
	private bool isRunresetday;

	public delegate void CallbackText(WWW www);

	/// <summary>
	/// The five boards are keyed by user or country id. meCounrtyWorldScoreUpdate replaces each one
	/// with a score-sorted copy, so a reference taken before that call may point at a stale
	/// dictionary.
	/// </summary>
	public Dictionary<string,FacebookRow> worldDayDict = new Dictionary<string, FacebookRow>();
	public Dictionary<string,FacebookRow> worldWeekDict = new Dictionary<string, FacebookRow>();
	public Dictionary<string,FacebookRow> worldMonthDict = new Dictionary<string, FacebookRow>();
	public Dictionary<string,FacebookRow> worldAllDict = new Dictionary<string, FacebookRow>();
	public Dictionary<string,FacebookRow> countryDict = new Dictionary<string, FacebookRow>();

	
	


	void Awake()
	{
		Instance = this;
	}

	void Start () 
	{
		start();
	}
	/// <summary>
	/// Removes the cached board file first so the loadWorld inside start finds nothing and only
	/// server data is shown.
	/// </summary>
	public void firstLoginReload()
	{
		DeleteAll(FacebookConnect.Instance.dataPath);
		start();
	}
	public void DeleteAll(string path)
    {
        // The pattern has no wildcard, so this matches only the cache file itself, and only in the
        // top directory of path.
        string[] fileArray = Directory.GetFiles(path, "countryWorldList.json");
        foreach (string file in fileArray)
        {
            File.Delete(file);
        }
    }
	/// <summary>
	/// Shows cached boards at once, then overwrites them when the server replies; both requests run
	/// as coroutines, so the code after each StartCoroutine runs before any reply.
	/// </summary>
	public void start()
	{
		loadWorld();
		StartCoroutine(req (countryUrl,null,(WWW www) => {
			if(www.error != null)
				return;
			// Keeps the two characters after the first one and stores them as the locale; a reply
			// shorter than three characters throws here.
			string locStr = www.text.Substring(1,2);
			PlayerPrefs.SetString("meFBlocale",locStr);
			GameVersionControl.Instance.pictureControleAndLoad("/uploaded/flag/", locStr + ".png",(Sprite sprite) => {
				flagObj.sprite = sprite;
			});
		}));

		// Uses the locale saved on an earlier run, because the lookup above has not answered yet
		// at this point.
		if(PlayerPrefs.HasKey("meFBlocale"))
			GameVersionControl.Instance.pictureControleAndLoad("/uploaded/flag/", PlayerPrefs.GetString("meFBlocale") + ".png",(Sprite sprite) => {
				flagObj.sprite = sprite;
			});

		StartCoroutine(req (url + "/api/get_scores/29",null,(WWW www) => {
			if(www.error != null)
				return;

			//*****フェースブックユーザーのリスト
			worldDayDict.Clear();
			// The boards are cleared before parsing so rows from the cache don't survive beside
			// fresh server rows; writeCountryWorld only adds ids it has not seen.
			worldWeekDict.Clear();
			worldMonthDict.Clear();
			worldAllDict.Clear();
			countryDict.Clear();
			writeCountryWorld(www.text);
			// The raw server text is cached unchanged, so the next loadWorld parses exactly what
			// was shown now.
			FacebookConnect.Instance.listSave("countryWorldList.json" , www.text);
		}));
	}
	public void loadWorld()
	{
		//******フェースブックのスコアリストを読み取って　すぐに表示できるようにする
        if(File.Exists(FacebookConnect.Instance.dataPath + "countryWorldList.json"))
            writeCountryWorld(FacebookConnect.Instance.listRead("countryWorldList.json"));
	}
	/// <summary>
	/// Expects an array with at least five entries. Entries 0, 2, 3 and 4 feed the all-time, day,
	/// week and month boards, entry 1 feeds the country board, and an optional entry 5 holds the
	/// day, week and month counters.
	/// </summary>
	private void writeCountryWorld(string json)
	{
		// A leading ']' is removed before parsing.
		if(!string.IsNullOrEmpty(json) && json[0]==']')
            json = json.Substring(1, json.Length - 1);

        if(json == string.Empty || json == null)
            return;

        JSONArray listN = JSON.Parse(json).AsArray;

        //国　日　週　月　世界
        int[] listNumber = { 0,2,3,4 };
		// The counters are applied before the player's stored scores are read later, so a new
		// period can zero them first.
		if(listN.Count == 6 && listN[5].Count >  0)
			resetDayWeekMonth(listN[5][0].AsInt,listN[5][1].AsInt,listN[5][2].AsInt);

        for(int i=0; i<listNumber.Length; i++)
        {
			JSONArray worldList = listN[listNumber[i]].AsArray;
			
			string id = string.Empty;
			// In each board, element 0 alternates id and score, and element 1 alternates display
			// name and flag. For example, [["a",50,"b",30],["Ann","jp","Bob","us"]] gives row a a
			// score of 50, the name Ann and the flag jp.
			for(int j=(worldList[0].AsArray).Count,k=0; k<j; k++)
			{
				if(k%2 == 0)
				{
					// The id is remembered across iterations, so the odd index that follows writes
					// into this row.
					id = (worldList[0].AsArray)[k];
					switch(listNumber[i])
					{
						case 0:
							if(!worldAllDict.ContainsKey(id))
								addRow(id,"worldAll");
						break;
						case 2:
							if(!worldDayDict.ContainsKey(id))
								addRow(id,"worldDay");
						break;
						case 3:
							if(!worldWeekDict.ContainsKey(id))
								addRow(id,"worldWeek");
						break;
						case 4:
							if(!worldMonthDict.ContainsKey(id))
								addRow(id,"worldMonth");
						break;
					}
				}else
				{
					switch(listNumber[i])
					{
						case 0:
							// Uses the indexer without a check, because the even step before it
							// always created the row.
							worldAllDict[id].scoreWrite((worldList[0].AsArray)[k].AsInt);
							worldAllDict[id].longName = (worldList[1].AsArray)[k-1];
							worldAllDict[id].flagName = ((worldList[1].AsArray)[k]).Value;
						break;
						case 2:
							worldDayDict[id].scoreWrite((worldList[0].AsArray)[k].AsInt);
							worldDayDict[id].longName = (worldList[1].AsArray)[k-1];
							worldDayDict[id].flagName = ((worldList[1].AsArray)[k]).Value;
						break;
						case 3:
							worldWeekDict[id].scoreWrite((worldList[0].AsArray)[k].AsInt);
							worldWeekDict[id].longName = (worldList[1].AsArray)[k-1];
							worldWeekDict[id].flagName = ((worldList[1].AsArray)[k]).Value;
						break;
						case 4:
							worldMonthDict[id].scoreWrite((worldList[0].AsArray)[k].AsInt);
							worldMonthDict[id].longName = (worldList[1].AsArray)[k-1];
							worldMonthDict[id].flagName = ((worldList[1].AsArray)[k]).Value;
						break;
					}
				}
			}
        }
		JSONArray countryList = listN[1].AsArray;
			
		string countryId = string.Empty;
		// Element 0 again alternates id and score, but element 1 holds one name per country. So
		// the name sits at k/2; at k=3 that is name 1.
		for(int j=(countryList[0].AsArray).Count,k=0; k<j; k++)
		{
			if(k%2 == 0)
			{
				countryId = (countryList[0].AsArray)[k];
				if(!countryDict.ContainsKey(countryId))
					addRow(countryId,"country");
			}else
			{
				if(countryDict.ContainsKey(countryId))
				{
					countryDict[countryId].scoreWrite((countryList[0].AsArray)[k].AsInt);
					countryDict[countryId].longName = (countryList[1].AsArray)[Mathf.FloorToInt(k/2)];
				}
			}
		}
			// The player's row is added and all boards are ranked after every parse, whether from
			// cache or server.
			meCounrtyWorldScoreUpdate();
		
	}
	/// <summary>
	/// The player's id is the saved user id, or "meID" when none is saved, so an offline player
	/// still gets a row on every board.
	/// </summary>
	public void meCounrtyWorldScoreUpdate()
	{
		string id;
		if(PlayerPrefs.HasKey("meFBUserID"))
			id = PlayerPrefs.GetString("meFBUserID");
		else
			id = "meID";

		// highScoreName holds the name of another PlayerPrefs key, and that key stores the
		// all-time best score.
		string highScoreNameLoc = PlayerPrefs.GetString("highScoreName");

		if(!worldDayDict.ContainsKey(id))
		{
			addRow(id,"worldDay");

			if(PlayerPrefs.HasKey("meFBUserName"))
				worldDayDict[id].nameWrite(PlayerPrefs.GetString("meFBUserName"));
			else
				worldDayDict[id].nameWrite("You .");

			if(PlayerPrefs.GetString("meFBlocale").Length == 2)
				worldDayDict[id].flagName = PlayerPrefs.GetString("meFBlocale");
		}
		// The score is refreshed even when the row came from server data, so a local best higher
		// than the server's lifts the player's position.
		worldDayDict[id].scoreWrite(PlayerPrefs.GetFloat("highScoreDay"));

		if(!worldWeekDict.ContainsKey(id))
		{
			addRow(id,"worldWeek");
			
			if(PlayerPrefs.HasKey("meFBUserName"))
				worldWeekDict[id].nameWrite(PlayerPrefs.GetString("meFBUserName"));
			else
				worldWeekDict[id].nameWrite("You .");

			if(PlayerPrefs.GetString("meFBlocale").Length == 2)
				worldWeekDict[id].flagName = PlayerPrefs.GetString("meFBlocale");
		}
		worldWeekDict[id].scoreWrite(PlayerPrefs.GetFloat("highScoreWeek"));

		if(!worldMonthDict.ContainsKey(id))
		{
			addRow(id,"worldMonth");
			
			if(PlayerPrefs.HasKey("meFBUserName"))
				worldMonthDict[id].nameWrite(PlayerPrefs.GetString("meFBUserName"));
			else
				worldMonthDict[id].nameWrite("You .");

			
			if(PlayerPrefs.GetString("meFBlocale").Length == 2)
				worldMonthDict[id].flagName = PlayerPrefs.GetString("meFBlocale");
		}
		worldMonthDict[id].scoreWrite(PlayerPrefs.GetFloat("highScoreMonth"));
		
		if(!worldAllDict.ContainsKey(id))
		{
			addRow(id,"worldAll");
			
			if(PlayerPrefs.HasKey("meFBUserName"))
				worldAllDict[id].nameWrite(PlayerPrefs.GetString("meFBUserName"));
			else
				worldAllDict[id].nameWrite("You .");

			
			if(PlayerPrefs.GetString("meFBlocale").Length == 2)
				worldAllDict[id].flagName = PlayerPrefs.GetString("meFBlocale");
		}
		worldAllDict[id].scoreWrite(PlayerPrefs.GetFloat(highScoreNameLoc));


		if(!countryDict.ContainsKey(id))
		{
			addRow(id,"country");
			
			if(PlayerPrefs.HasKey("meFBUserName"))
				countryDict[id].nameWrite(PlayerPrefs.GetString("meFBUserName"));
			else
				countryDict[id].nameWrite("You .");
		}
		countryDict[id].scoreWrite(PlayerPrefs.GetFloat(highScoreNameLoc));

		// Rebuilds each board in descending score order. The ranking below depends on the new
		// dictionary enumerating entries in that inserted order.
		worldDayDict = worldDayDict.OrderByDescending(x => x.Value.score).ToDictionary(v => v.Key, v => v.Value);
		worldWeekDict = worldWeekDict.OrderByDescending(x => x.Value.score).ToDictionary(v => v.Key, v => v.Value);
		worldMonthDict = worldMonthDict.OrderByDescending(x => x.Value.score).ToDictionary(v => v.Key, v => v.Value);

		worldAllDict = worldAllDict.OrderByDescending(x => x.Value.score).ToDictionary(v => v.Key, v => v.Value);
		countryDict = countryDict.OrderByDescending(x => x.Value.score).ToDictionary(v => v.Key, v => v.Value);

		// Ranks start at 1 and follow enumeration order, so equal scores get consecutive ranks,
		// not shared ones.
		int num = 1;
		foreach(FacebookRow fr in worldAllDict.Values)
		{
			fr.index = num++;
			// Rewrites each visible name now that the rank has changed.
			fr.nameWrite(fr.longName);
		}
		num = 1;
		foreach(FacebookRow fr in worldDayDict.Values)
		{
			fr.index = num++;
			fr.nameWrite(fr.longName);
		}
		num = 1;
		foreach(FacebookRow fr in worldWeekDict.Values)
		{
			fr.index = num++;
			fr.nameWrite(fr.longName);
		}
		num = 1;
		foreach(FacebookRow fr in worldMonthDict.Values)
		{
			fr.index = num++;
			fr.nameWrite(fr.longName);
		}
		num = 1;
		foreach(FacebookRow fr in countryDict.Values)
		{
			fr.index = num++;
			fr.nameWrite(fr.longName);
		}
		
		scoreIndexCont();
	}
	/// <summary>
	/// Must run after meCounrtyWorldScoreUpdate, since it indexes each board by the player's id
	/// without checking.
	/// </summary>
	public void scoreIndexCont()
	{
		string id;
		if(PlayerPrefs.HasKey("meFBUserID"))
			id = PlayerPrefs.GetString("meFBUserID");
		else
			id = "meID";

		// Past position 30, or with no rank, the local position isn't trusted, and the rank saved
		// from the last server reply is used, plus one. A saved 41 shows as 42; with none saved
		// the rank stays -1.
		if(worldDayDict[id].index>30 || worldDayDict[id].index == -1)
		{
			if(PlayerPrefs.HasKey("meWorldDayRank"))
			{
				worldDayDict[id].index = PlayerPrefs.GetInt("meWorldDayRank") + 1;
				if(PlayerPrefs.GetString("meFBlocale").Length == 2)
					worldDayDict[id].flagName = PlayerPrefs.GetString("meFBlocale");
			}else
			worldDayDict[id].index = -1;
			worldDayDict[id].nameWrite(worldDayDict[id].longName);
		}

		if(worldWeekDict[id].index>30 || worldWeekDict[id].index == -1)
		{
			if(PlayerPrefs.HasKey("meWorldWeekRank"))
			{
				worldWeekDict[id].index = PlayerPrefs.GetInt("meWorldWeekRank") + 1;
				if(PlayerPrefs.GetString("meFBlocale").Length == 2)
					worldWeekDict[id].flagName = PlayerPrefs.GetString("meFBlocale");
			}else
			worldWeekDict[id].index = -1;
			worldWeekDict[id].nameWrite(worldWeekDict[id].longName);
		}

		if(worldMonthDict[id].index>30 || worldMonthDict[id].index == -1)
		{
			if(PlayerPrefs.HasKey("meWorldMonthRank"))
			{
				worldMonthDict[id].index = PlayerPrefs.GetInt("meWorldMonthRank") + 1;
				if(PlayerPrefs.GetString("meFBlocale").Length == 2)
					worldMonthDict[id].flagName = PlayerPrefs.GetString("meFBlocale");
			}else
			worldMonthDict[id].index = -1;
			worldMonthDict[id].nameWrite(worldMonthDict[id].longName);
		}

		if(worldAllDict[id].index>30 || worldAllDict[id].index == -1)
		{
			if(PlayerPrefs.HasKey("meWorldAllRank"))
			{
				worldAllDict[id].index = PlayerPrefs.GetInt("meWorldAllRank") + 1;
				if(PlayerPrefs.GetString("meFBlocale").Length == 2)
					worldAllDict[id].flagName = PlayerPrefs.GetString("meFBlocale");
			}else
			worldAllDict[id].index = -1;
			worldAllDict[id].nameWrite(worldAllDict[id].longName);
		}

		// The country board gets no flag here, unlike the world boards.
		if(countryDict[id].index>30 || countryDict[id].index == -1)
		{
			if(PlayerPrefs.HasKey("meCountryRank"))
			{
				countryDict[id].index = PlayerPrefs.GetInt("meCountryRank") + 1;
			}else
			countryDict[id].index = -1;
			countryDict[id].nameWrite(countryDict[id].longName);
		}
	}
	/// <summary>
	/// Any which value outside the five names adds nothing. Dictionary.Add throws on a duplicate
	/// id, so callers check ContainsKey first.
	/// </summary>
	public void addRow(string id,string which)
	{
		FacebookRow fbR = new FacebookRow();
		fbR.id = id;
		fbR.which = "Global";
		if(which == "worldDay")
		{
			worldDayDict.Add(id,fbR);
			// The new row's provisional rank is the board size after adding, placing it last until
			// the board is sorted.
			fbR.index = worldDayDict.Count;
		}
		else if(which == "worldWeek")
		{
			worldWeekDict.Add(id,fbR);
			fbR.index = worldWeekDict.Count;
		}
		else if(which == "worldMonth")	
		{
			worldMonthDict.Add(id,fbR);
			fbR.index = worldMonthDict.Count;
		}
		else if(which == "worldAll")	
		{
			worldAllDict.Add(id,fbR);
			fbR.index = worldAllDict.Count;
		}
		else if(which == "country")
		{
			countryDict.Add(id,fbR);
			fbR.index = countryDict.Count;
		}
	}

	
	public IEnumerator req(string strUrl, WWWForm form,CallbackText call)
	{
		WWW www;
		if(form == null)
			www = new WWW(strUrl);
		else
			www = new WWW(strUrl, form);
		yield return www;
        call(www);
	}

	private bool IsEmail(string strEmail)   
    {   
		// Returns whether the whole input matches the pattern; because of the ^ and $ anchors, a
		// partial match doesn't count.
		return new Regex(@"^[\W]*([\w+\-.%]+@[\w\-.]+\.[A-Za-z] {2,4}[\W]*,{1}[\W]*)*([\w+\-.%]+@[\w\-.]+\.[A-Za-z]{2,4})[\W]*$").IsMatch(strEmail);
    } 
	private void resetDay(string day)
	{
		//日にちがリセット
		if(isRunresetday)
			return;
		// Only the first call gets past the guard; later calls return at once.
		isRunresetday = true;
		
	}
	//サーバーのリクエスト
	public void worldReq(string reqName,bool waitDelegate)
	{
			// Nothing is sent without a logged-in session, since the payload needs the current
			// access token.
			if(!FB.IsLoggedIn)
				return;

			string url   = String.Empty;
			WWWForm form = new WWWForm();

			// Builds the payload as a JSON array by hand: the user id, the token, the request
			// name, then extra values. For scoreS that is seven quoted numbers: all-time, day,
			// week and month scores, then the three period counters.
			string data = "[\"" + PlayerPrefs.GetString("meFBUserID") + "\",\"" + AccessToken.CurrentAccessToken.TokenString + "\"";
			switch (reqName)
			{
				case "time" :
				url = "/api/post_req";
	            data += ",\"time\"";
				break;
				case "undoG":
				url = "/api/post_req";
	            data += ",\"undoG\"";
				break;
				case "undoS":
				url = "/api/post_req";
	            data += ",\"undoS\",";
				string bonusUndoName = PlayerPrefs.GetString("bonusUndoName");
	            // Appends an unquoted integer read from the key whose name is stored in
	            // bonusUndoName.
	            data +=  PlayerPrefs.GetInt(bonusUndoName);
				break;
				case "bonusUndoDelete":
				url = "/api/post_req";
	            data += ",\"bonusUndoDelete\"";
				break;
				case "rankG":
				url = "/api/post_req";
				data += ",\"rankG\"";
				break;
				case "scoreS":
				string highScoreNameLoc = PlayerPrefs.GetString("highScoreName");
				url = "/api/post_req";
				data += ",\"scoreS\"";
				data += ",\"" + PlayerPrefs.GetFloat(highScoreNameLoc).ToString() + "\"";
				data += ",\"" + PlayerPrefs.GetFloat("highScoreDay").ToString() + "\"";
				data += ",\"" + PlayerPrefs.GetFloat("highScoreWeek").ToString() + "\"";
				data += ",\"" + PlayerPrefs.GetFloat("highScoreMonth").ToString() + "\"";
				data += ",\"" + PlayerPrefs.GetInt("dayCount").ToString() + "\"";
				data += ",\"" + PlayerPrefs.GetInt("weekCount").ToString() + "\"";
				data += ",\"" + PlayerPrefs.GetInt("monthCount").ToString() + "\"";



				break;
			}
			data += "]";


			Debug.Log(waitDelegate + " " +  reqName);

            // The array string is signed with HS256 and posted as the single form field "data".
            form.AddField("data",JsonWebToken.Encode(data, scoreSecretKey, JwtHashAlgorithm.HS256));
            // Without waitDelegate the request is started and its reply ignored, so none of the
            // PlayerPrefs updates in worldReturnReq happen.
            if(!waitDelegate)
            	new WWW(this.url + url, form);
            else
            {
		        
	            
	            StartCoroutine(req(this.url + url,form,(WWW www) =>{
		        	

	                #region
	                if(www.error != null)
	                {
	                	//			海外接続サーバーエラー
	                	return;
	                }
	                JSONArray listN = JSON.Parse(www.text).AsArray;

			   		

	                // The reply is an array whose first element is the signed token.
	                string dataTrue = listN[0];

	                try
		            {
		               // The signature is verified before any content is used. A bad signature is
		               // only logged, and other decode exceptions are not caught here.
		               string dataJson =  JsonWebToken.Decode(dataTrue, scoreSecretKey, true);
		               Debug.Log(reqName + "   |||   " + dataJson);
			   			// This exact status-false body stops processing without touching any
			   			// state.
			   			if(dataJson == "{\"status\":false}")
			   				return;
		               
		              	worldReturnReq(reqName,dataJson);
		            }
		            catch (SignatureVerificationException)
		            {
		                Debug.Log("Invalid token!");
		            }
	                #endregion
	                        

				}));
	        }
    }
	
		
	

	private void worldReturnReq(string reqName,string dataTrue)
	{
        JSONArray listN = JSON.Parse(dataTrue).AsArray;

        switch (reqName)
        {
			case "time" :
			// The first element is passed to resetDay.
			resetDay(listN[0]);
			
			break;
			case "rankG":
			
			// Only a nine-element reply is applied; any other length leaves PlayerPrefs and the
			// boards unchanged.
			if(listN != null && listN.Count == 9)	
			{
				if(listN[0] != null)
					PlayerPrefs.SetInt("meWorldAllRank",listN[0].AsInt);

				if(listN[1] != null)
					PlayerPrefs.SetInt("meCountryRank",listN[1].AsInt);

				if(listN[2] != null)
					PlayerPrefs.SetInt("meWorldDayRank",listN[2].AsInt);

				if(listN[3] != null)
					PlayerPrefs.SetInt("meWorldWeekRank",listN[3].AsInt);

				if(listN[4] != null)
					PlayerPrefs.SetInt("meWorldMonthRank",listN[4].AsInt);

				// The high scores are stored as floats read through AsInt, so fractional parts are
				// dropped.
				if(listN[5] != null)
					PlayerPrefs.SetFloat("highScoreDay",listN[5].AsInt);

				if(listN[6] != null)
					PlayerPrefs.SetFloat("highScoreWeek",listN[6].AsInt);

				if(listN[7] != null)
					PlayerPrefs.SetFloat("highScoreMonth",listN[7].AsInt);

				// Runs after the scores above are stored, so a changed period counter zeroes the
				// score the server just sent.
				if(listN[8] != null)
					resetDayWeekMonth(listN[8][0].AsInt,listN[8][1].AsInt,listN[8][2].AsInt);	
				
				
				// Rebuilds the boards, and through scoreIndexCont applies the ranks just saved.
				meCounrtyWorldScoreUpdate();
 				
			}
			break;
			case "scoreS":
			if(listN != null && listN.Count == 9)	
			{
				if(listN[0] != null)
					PlayerPrefs.SetInt("meWorldAllRank",listN[0].AsInt);

				if(listN[1] != null)
					PlayerPrefs.SetInt("meCountryRank",listN[1].AsInt);

				if(listN[2] != null)
					PlayerPrefs.SetInt("meWorldDayRank",listN[2].AsInt);

				if(listN[3] != null)
					PlayerPrefs.SetInt("meWorldWeekRank",listN[3].AsInt);

				if(listN[4] != null)
					PlayerPrefs.SetInt("meWorldMonthRank",listN[4].AsInt);

				if(listN[5] != null)
					PlayerPrefs.SetFloat("highScoreDay",listN[5].AsInt);

				if(listN[6] != null)
					PlayerPrefs.SetFloat("highScoreWeek",listN[6].AsInt);

				if(listN[7] != null)
					PlayerPrefs.SetFloat("highScoreMonth",listN[7].AsInt);

				if(listN[8] != null)
					resetDayWeekMonth(listN[8][0].AsInt,listN[8][1].AsInt,listN[8][2].AsInt);	
				
				
				meCounrtyWorldScoreUpdate();
 				
			}
			break;
			case "pushS":
			// A true first element sets a flag that this class never reads back.
			if(listN[0].AsBool)
				PlayerPrefs.SetInt("oneSingleController",1);
			break;
        }
	}

	/// <summary>
	/// Compares the server's period counters with the stored ones and zeroes a period's high score
	/// when its counter changed. For example, a stored dayCount of 12 and a server value of 13
	/// reset highScoreDay to 0 and store 13. Unset counters read as 0, so on a first run any
	/// nonzero counter zeroes that score.
	/// </summary>
	private void resetDayWeekMonth(int dayLoc,int weekLoc, int monthLoc)
    {
        if(PlayerPrefs.GetInt("dayCount") != dayLoc)
            PlayerPrefs.SetFloat("highScoreDay",0);

        if(PlayerPrefs.GetInt("weekCount") != weekLoc)
            PlayerPrefs.SetFloat("highScoreWeek",0);

        if(PlayerPrefs.GetInt("monthCount") != monthLoc)
            PlayerPrefs.SetFloat("highScoreMonth",0);

        // The counters are stored unconditionally after the checks, so a repeated call with the
        // same values resets nothing.
        PlayerPrefs.SetInt("dayCount",   dayLoc);
        PlayerPrefs.SetInt("weekCount",  weekLoc);
        PlayerPrefs.SetInt("monthCount", monthLoc);
        
    }

	private IEnumerator waitResetDay(string date)
	{
		// Waits 1.5 seconds of scaled time before resetDay, so a time scale of zero delays it
		// without limit.
		yield return new WaitForSeconds(1.5f);
		resetDay(date);
		
	}

}
