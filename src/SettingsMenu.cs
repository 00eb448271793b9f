/*
 * Holds the sound and music switches. Awake reads both from PlayerPrefs, draws their on/off icons
 * and hides the panel. While the panel is open, a tap flips a switch, saves it as 1 or 0 and
 * redraws the icons, and back slides the panel out to x 8.5 and reopens MainMenu.
 */
using UnityEngine;

public class SettingsMenu : MenuTop {
	public static SettingsMenu Instance;
	public bool isSoundToggle = true, isMusicToggle = true;
	public SpriteRenderer soundSpriteRenderer, musicSpriteRenderer;
	public Sprite onSprite, offSprite;

	void Awake(){
		Instance = this;
		// An absent key counts as on, so a first launch starts with both switches enabled.
		isSoundToggle = !PlayerPrefs.HasKey("isSoundToggle") || PlayerPrefs.GetInt("isSoundToggle") == 1;
		isMusicToggle = !PlayerPrefs.HasKey("isMusicToggle") || PlayerPrefs.GetInt("isMusicToggle") == 1;
		spriteWrite();
		gameObject.SetActive(false);
	}
	void spriteWrite(){
		soundSpriteRenderer.sprite = isSoundToggle ? onSprite : offSprite;
		musicSpriteRenderer.sprite = isMusicToggle ? onSprite : offSprite;
	}
	public override void open(){
		base.open();
		AudioController.Instance.playMusic("settings");
	}
	void OnFingerUp(FingerUpEvent e){
		if(e.Selection && isOpen){
			if(e.Selection.name == "settings_sound_btn"){
				isSoundToggle = !isSoundToggle;
				PlayerPrefs.SetInt("isSoundToggle", isSoundToggle ? 1 : 0);
				spriteWrite();
			}else if(e.Selection.name == "settings_music_btn"){
				isMusicToggle = !isMusicToggle;
				PlayerPrefs.SetInt("isMusicToggle", isMusicToggle ? 1 : 0);
				// Only the music switch acts on audio right away; the sound switch only saves its
				// flag and redraws its icon.
				if(isMusicToggle)
					AudioController.Instance.playMusic("settings");
				else
					AudioController.Instance.stopMusic(false);
				spriteWrite();
			}else if(e.Selection.name == "settings_back_btn"){
				close(8.5f);
				MainMenu.Instance.open();
			}
		}
	}
}
