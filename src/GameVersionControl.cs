/*
 * Keeps an encrypted local question set in sync with a server and caches the images its questions
 * use. Awake loads any saved file into json through Encryption.Decrypt, then requests updates
 * keyed by the stored questionCrc. A new set replaces json, is written to disk, and sends each
 * missing image to reqImage. pictureControleAndLoad returns a sprite from disk or downloads it.
 */
using UnityEngine;


using SimpleJSON;


using System.IO;
using System;


public class GameVersionControl : MonoBehaviour {

    public static GameVersionControl Instance;

	void Awake () {		
        Instance = this;
        // Every file path below is built from this, so it must be set before dataRead runs.
        dataPath = Application.persistentDataPath + "/Data/";
        dataRead();
        // If dataRead already started the request, isRun makes this call return at once.
        downloadAndController();
    }

    private string dataPath;
    public JSONNode json;

    public void dataRead()
    {
        
        try
        {
            if (File.Exists(dataPath + "data"))
            {
                string data = File.ReadAllText(dataPath + "data");                
                if (data != null && data != string.Empty)
                {
                    data = Encryption.Decrypt(data);
                    json = JSON.Parse(data);
                }
            }
            else
            {
                // An empty checksum makes the request send "a" in its place.
                PlayerPrefs.SetString("questionCrc", string.Empty);
                downloadAndController();
            }
        }
        catch
        {
            // Any read or decrypt failure lands here; json keeps its earlier value and the
            // checksum is cleared.
            Debug.Log("hata");
            PlayerPrefs.SetString("questionCrc", string.Empty);
        }
    }

    private bool isRun = false;
    public string url = "http://203.0.113.10:8089";

    private void downloadAndController()
    {
        // isRun is only ever set to true, so one question request runs per instance.
        if (isRun)
            return;
        isRun = true;
        string qcrc = PlayerPrefs.GetString("questionCrc");
        qcrc = qcrc == string.Empty ? "a" : qcrc;
        string control = "/question/YOUR_APP_ID/" + qcrc;
            
        Debug.Log("start:  " + url + control);
        StartCoroutine(WorldConnect.Instance.req(url + control, null,
            delegate(WWW www)
        {
            // Every error returns before parsing; the no-connection popup appears only when no
            // cached file exists.
            if (www.error != null)
            {
                switch (www.error)
                {
                    
                    case "404 Not Found":
                        Debug.Log("not found url");
                        break;
                    case "couldn't connect to host":
                        if (!File.Exists(dataPath + "data"))
                        {
                            Debug.Log("request internet");
                            Destroy(MainMenu.Instance.menuRingScript.gameObject.GetComponent<MenuRing>());
                            PopUpMenu.Instance.show("try", "No Internet Connection");
                        }
                        break;
                }
                return;
            }
            string text = string.Empty;
            Debug.Log("response:  " + www.text);
            // A response that fails to decrypt is parsed as plain text.
            try
            {
                text = Encryption.Decrypt(www.text);
            }
            catch
            {
                text = www.text;
            }

            JSONNode jsonLoc = JSON.Parse(text);
            // When isUpdate is false the response carries a new set: its raw encrypted bytes are
            // saved for dataRead and its crc is kept for the next request. When isUpdate is true,
            // images are only rechecked against the cached json.
            if (jsonLoc["success"].AsBool && !jsonLoc["isUpdate"].AsBool)
            {
                json = jsonLoc;
                File.WriteAllBytes(dataPath + "data", www.bytes);
                Debug.Log("data saved");
                imageDownloadController();
                PlayerPrefs.SetString("questionCrc", json["crc"].Value);
            }
            else if (jsonLoc["success"].AsBool && jsonLoc["isUpdate"].AsBool)
            {
                Debug.Log("timely");
                imageDownloadController();
            }
        }));
    }    

    /// <summary>
    /// Each non-empty imageUrl in the easy, medium and hard arrays goes to pictureControle.
    /// </summary>
    private void imageDownloadController()
    {
        JSONArray array = json["question"]["easy"].AsArray;
        foreach (JSONNode node in array)
        {
            if (node["imageUrl"] != null && node["imageUrl"] != string.Empty)
            {
                pictureControle(node["imageUrl"]);
            }
        }                 
        
        array = json["question"]["medium"].AsArray;
        foreach (JSONNode node in array)
        {
            if (node["imageUrl"] != null && node["imageUrl"] != string.Empty)
            {
                pictureControle(node["imageUrl"]);          
            }
        }  
        
        array = json["question"]["hard"].AsArray;
        foreach (JSONNode node in array)
        {
            if (node["imageUrl"] != null && node["imageUrl"] != string.Empty)
            {
                pictureControle(node["imageUrl"]);
            }
        }
    }

    public void pictureControle(string fileName)
    {
        if (!File.Exists(dataPath + fileName))
        {
            // No callback is passed, so the image is only cached.
            reqImage(json["imagePath"], fileName, null);
        }
    }

    public delegate void CallbackSprite(Sprite sprite);

    public void pictureControleAndLoad(string imagePath, string fileName, CallbackSprite call)
    {
        if (File.Exists(dataPath + fileName))
        {
            if (call != null)
                call(FacebookConnect.Instance.pictureLoad(fileName));            
        }
        else
        {
            reqImage(imagePath, fileName, delegate(Sprite sprite)
            {
                if (call != null)
                    call(sprite);
            });
        }
    }

    /// <summary>
    /// Accepts a name only if its full path lies strictly below dataPath: "img/a.png" passes, while
    /// "../x" and "" fail. Any path exception counts as outside.
    /// </summary>
    private bool isInsideDataPath(string fileName)
    {
        try
        {
            string basePath = Path.GetFullPath(dataPath);
            string fullPath = Path.GetFullPath(dataPath + fileName);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath.Length > basePath.Length;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public void reqImage(string imagePath, string fileName, CallbackSprite call)
    {
        if (string.IsNullOrEmpty(fileName) || !isInsideDataPath(fileName))
            return;
        StartCoroutine(WorldConnect.Instance.req(url + imagePath + fileName, null,
            delegate(WWW www)
        {
            if (www.error != null)
            {
                return;
            }

            // Saved under the same name that the File.Exists checks use, so the next lookup reads
            // from disk.
            File.WriteAllBytes(dataPath + fileName, www.bytes);
            if (call != null)
                call(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
        }));
    }
}
