/*
 * Plays named sound effects and menu music through a shared Instance. Awake loads clips from
 * Resources into soundClipDict, and playSound reads from it when the settings sound toggle is on.
 * playMusic and stopMusic use two name lists to map the tracked menuMusicName to one of two music
 * sources. playMusic stops or pauses the old source before it stores the new name.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioController : MonoBehaviour {

    public static AudioController Instance;

    public AudioSource audioSource;

    public AudioSource menuShopAudio;

    public AudioSource mainMenuAudio;

    /// <summary>
    /// Menus that share mainMenuAudio; switching between two of them pauses the track instead of
    /// stopping it.
    /// </summary>
    private List<string> mainMusicList = new List<string>(new string[] { "main", "level", "leaderboard", "settings" });

    private List<string> shopMusicList = new List<string>(new string[] { "shop" });

    public Dictionary<string, AudioClip> soundClipDict = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Empty means no music is tracked; playMusic resets it to empty for an unknown name while
    /// music is on.
    /// </summary>
    private string menuMusicName = string.Empty;

    void Awake()
    {
        Instance = this;
        // Add throws on a repeated key, and a missing resource still adds an entry that holds
        // null.
        soundClipDict.Add("win", Resources.Load<AudioClip>("Sound/EndGame/win"));
        soundClipDict.Add("lose", Resources.Load<AudioClip>("Sound/EndGame/lose"));
        soundClipDict.Add("star", Resources.Load<AudioClip>("Sound/EndGame/star"));
        soundClipDict.Add("buttonDown", Resources.Load<AudioClip>("Sound/Home/buttonDown"));
        soundClipDict.Add("leaderboardButtonDown", Resources.Load<AudioClip>("Sound/Home/leaderboardButtonDown"));
        soundClipDict.Add("slide", Resources.Load<AudioClip>("Sound/Home/slide"));
        soundClipDict.Add("popupOpen", Resources.Load<AudioClip>("Sound/Home/popupOpen"));
        soundClipDict.Add("gainMoney", Resources.Load<AudioClip>("Sound/Questions/gainMoney"));
        soundClipDict.Add("questionOpen", Resources.Load<AudioClip>("Sound/Questions/questionOpen"));
        soundClipDict.Add("timeout1", Resources.Load<AudioClip>("Sound/Questions/timeout1"));
        soundClipDict.Add("timeout2", Resources.Load<AudioClip>("Sound/Questions/timeout2"));
        soundClipDict.Add("trueAnswer", Resources.Load<AudioClip>("Sound/Questions/trueAnswer"));
        soundClipDict.Add("gainStar", Resources.Load<AudioClip>("Sound/Questions/gainStar"));
        soundClipDict.Add("wrongAnswer", Resources.Load<AudioClip>("Sound/Questions/wrongAnswer"));
    }

    public void playSound(string dicName)
    {
        if (SettingsMenu.Instance.isSoundToggle)
            if (soundClipDict.ContainsKey(dicName))
                audioSource.PlayOneShot(soundClipDict[dicName]);
    }

    public void playMusic(string menuMusicNameLoc)
    {
        // Example: going from "level" to "settings" stays within the main menus, so mainMenuAudio
        // pauses; going from "level" to "shop" stops it.
        if (menuMusicName != string.Empty)
            stopMusic(mainMusicList.Exists(x => x == menuMusicName) && mainMusicList.Exists(x => x == menuMusicNameLoc));
        // Stored even when music is off, so a later stopMusic still targets this menu's source.
        menuMusicName = menuMusicNameLoc;
        if (SettingsMenu.Instance.isMusicToggle)
        {
            if (mainMusicList.Exists(x => x == menuMusicName))
                mainMenuAudio.Play();
            else if (shopMusicList.Exists(x => x == menuMusicName))
                menuShopAudio.Play();
            else
                menuMusicName = string.Empty;
        }
    }

    /// <summary>
    /// A name in neither list does nothing.
    /// </summary>
    public void stopMusic(bool isPause)
    {
        if (mainMusicList.Exists(x => x == menuMusicName))
            if (isPause)
                mainMenuAudio.Pause();
            else
                mainMenuAudio.Stop();
        else if (shopMusicList.Exists(x => x == menuMusicName))
            if (isPause)
                menuShopAudio.Pause();
            else
                menuShopAudio.Stop();
    }
}
