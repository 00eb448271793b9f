/*
 * Keeps the Facebook friends' score board in friendDict and caches files under the persistent data
 * path's Data folder. On start it rebuilds the board from the last saved scores response. Login
 * chains three callbacks, login, then /me for the player's name, then /app/scores, and the last
 * one rebuilds and saves the board and then asks WorldConnect to reload and send "rankG". Each
 * rebuild ends by adding or refreshing the player's own row from PlayerPrefs and renumbering all
 * rows by score.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;
using Facebook.Unity;

public class FacebookConnect : MonoBehaviour {
	public static FacebookConnect Instance;
	public string dataPath;
	public Dictionary<string, FacebookRow> friendDict = new Dictionary<string, FacebookRow>();

	void Awake(){
		Instance = this;
		// The path ends in "/", so file names are appended to it directly; the folder is created
		// before any read or write.
		dataPath = Application.persistentDataPath + "/Data/";
		Directory.CreateDirectory(dataPath);
		FB.Init();
		//cached friends' scores, shown before the next login
		writeFriend(listRead("friendList.json"));
	}

	public void listSave(string fileName, string text){
		File.WriteAllText(dataPath + fileName, text);
	}
	public string listRead(string fileName){
		return File.Exists(dataPath + fileName) ? File.ReadAllText(dataPath + fileName) : string.Empty;
	}
	/// <summary>
	/// LoadImage resizes the 2×2 texture to the image, so the sprite covers the loaded width and
	/// height. The file must exist; Game checks that before calling.
	/// </summary>
	public Sprite pictureLoad(string fileName){
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(dataPath + fileName));
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	public void Login(){
		FB.LogInWithReadPermissions(new List<string>{"public_profile", "user_friends"}, loginCallback);
	}
	void loginCallback(ILoginResult result){
		if(result.Error != null || result.Cancelled || !FB.IsLoggedIn){
			Debug.Log("facebook login failed");
			return;
		}
		// The user id is saved before /me, so meFriendScoreUpdate can find the player's own row
		// among the friends.
		PlayerPrefs.SetString("meFBUserID", AccessToken.CurrentAccessToken.UserId);
		FB.API("/me", HttpMethod.GET, meCallback);
	}
	void meCallback(IGraphResult result){
		if(result.Error == null)
			PlayerPrefs.SetString("meFBUserName", JSON.Parse(result.RawResult)["name"]);
		// Scores are requested even when /me failed; the name then stays as it was.
		FB.API("/app/scores", HttpMethod.GET, scoresCallback);
	}
	void scoresCallback(IGraphResult result){
		if(result.Error == null){
			writeFriend(result.RawResult);
			listSave("friendList.json", result.RawResult);
		}
		// WorldConnect is notified whether or not the scores request succeeded.
		WorldConnect.Instance.firstLoginReload();
		WorldConnect.Instance.worldReq("rankG", true);
	}
	//json: {"data":[{"user":{"id","name"},"score"}, ...]}
	void writeFriend(string json){
		if(string.IsNullOrEmpty(json))
			return;
		List<friendVal> friendList = new List<friendVal>();
		foreach(JSONNode node in JSON.Parse(json)["data"].AsArray)
			friendList.Add(new friendVal(node["user"]["id"], node["user"]["name"], string.Empty, node["score"].AsInt));
		friendDict.Clear();
		foreach(friendVal friend in friendList){
			// A repeated id keeps the name from its first entry and gets scoreWrite again for each
			// later entry.
			if(!friendDict.ContainsKey(friend.id)){
				addRow(friend.id);
				friendDict[friend.id].longName = friend.name;
			}
			friendDict[friend.id].scoreWrite(friend.score);
		}
		meFriendScoreUpdate();
	}
	void addRow(string id){
		FacebookRow fbR = new FacebookRow();
		fbR.id = id;
		fbR.which = "Friends";
		friendDict.Add(id, fbR);
		// The index is the dictionary size after adding, a 1-based insertion position that the
		// renumbering below replaces.
		fbR.index = friendDict.Count;
	}
	public void meFriendScoreUpdate(){
		// "meID" stands for the player when no Facebook id has been stored.
		string id = PlayerPrefs.HasKey("meFBUserID") ? PlayerPrefs.GetString("meFBUserID") : "meID";
		if(!friendDict.ContainsKey(id)){
			addRow(id);
			friendDict[id].nameWrite(PlayerPrefs.HasKey("meFBUserName") ? PlayerPrefs.GetString("meFBUserName") : "You .");
		}
		// The player's score is the PlayerPrefs float under the key whose name is stored under
		// "highScoreName".
		friendDict[id].scoreWrite(PlayerPrefs.GetFloat(PlayerPrefs.GetString("highScoreName")));

		friendDict = friendDict.OrderByDescending(x => x.Value.score).ToDictionary(v => v.Key, v => v.Value);
		int num = 1;
		foreach(FacebookRow fr in friendDict.Values){
			// Numbers the rows 1 to n in descending score order and writes every name again.
			fr.index = num++;
			fr.nameWrite(fr.longName);
		}
	}
}
