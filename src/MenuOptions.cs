/*
 * The options screen (prefab MENU_OPTIONS, opened by Menu). Its buttons switch the music and the
 * sounds as the home menu's switches do (the same Menu methods), and its labels show whether each
 * is on. Its back button returns to the menu.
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
		Menu.manager.SendMessage("MusicButtonHasBeenHit");
		RefreshOptionsStates();
	}

	void SoundButtonHasBeenHit()
	{
		Menu.manager.SendMessage("SoundButtonHasBeenHit");
		RefreshOptionsStates();
	}

	void BackButtonHasBeenHit()
	{
		Menu.manager.SendMessage("BackButtonHasBeenHit");
	}
}
