/*
 * The options screen (prefab MENU_OPTIONS, opened by Menu). Its buttons switch the music and the
 * sounds through OptionsManager, as the home menu's switches do, and its labels show whether each
 * is on. Its back button returns to the menu; manager is null again once the screen is destroyed.
 */
using UnityEngine;

public class MenuOptions : MonoBehaviour
{
	public static MenuOptions manager;

	public SpriteText sprTxtMusicState;
	public SpriteText sprTxtSoundsState;

	void Awake()
	{
		if (!manager)
			manager = this;
		else
			Destroy(gameObject);
	}

	void OnDestroy()
	{
		if (manager == this)
			manager = null;
	}

	void Start()
	{
		RefreshOptionsStates();
	}

	private void RefreshOptionsStates()
	{
		sprTxtMusicState.Text = LANG.manager.TEXT(OptionsManager.manager.isMusicOn ? "ON" : "OFF");
		sprTxtSoundsState.Text = LANG.manager.TEXT(OptionsManager.manager.isSoundsOn ? "ON" : "OFF");
	}

	void MusicButtonHasBeenHit()
	{
		OptionsManager.manager.SwitchMusic();

		if (SoundsManager.manager)
			SoundsManager.manager.RefreshSoundSourceState("MUSIC");

		RefreshOptionsStates();
	}

	void SoundButtonHasBeenHit()
	{
		OptionsManager.manager.SwitchSounds();

		if (SoundsManager.manager)
			SoundsManager.manager.RefreshSoundSourceState("SOUNDS");

		RefreshOptionsStates();
	}

	void BackButtonHasBeenHit()
	{
		Menu.manager.SendMessage("BackButtonHasBeenHit");
	}
}
