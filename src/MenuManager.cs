/*
 * Switches between menu screens, one per MenuType value, each a child of an object named "Menus".
 * Start builds the type-to-object map, reopens the menu stored as menuToReload and starts the menu
 * music. ShowMenu then hides the current screen and shows the requested one; five menu types set
 * themselves up through their own activateMenu.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class MenuManager : MonoBehaviour
{
	GameObject currentMenu;
	IDictionary<MenuType, GameObject> menus;

	public GameObject MenusObject;

    public void Start()
	{
		menus = new Dictionary<MenuType, GameObject>();
		
		initMenus();

		MenuType tmpCurrentMenu = GameManager.GetGameInstance().menuToReload;
		// currentMenu must be set before ShowMenu runs, because ShowMenu first deactivates it.
		// Here it deactivates the same screen and then shows it again.
		currentMenu = menus[tmpCurrentMenu];
		ShowMenu(tmpCurrentMenu + "");
		
		SoundManager sManager = GameManager.GetSoundManager();
		sManager.playMusic(soundsType.music, audio);
	}

	
	public void initMenus()
	{
		GameObject menuObject = GameObject.Find("Menus");
		foreach (MenuType type in System.Enum.GetValues(typeof(MenuType))) {

			// Each enum name must match a child's name exactly. Otherwise FindChild returns null
			// and reading .gameObject throws.
			menus.Add(type, menuObject.transform.FindChild(type + "").gameObject);
		}
	}

	public void LaunchGame()
	{
		ShowMenu("Loading");
		GameInstance.GetInstance().LaunchGame();
	}

	public void ShowMenu(string _menu)
	{
		// The menu is passed as the enum name in text, so a button message can supply it. An
		// unknown name makes Enum.Parse throw.
		MenuType type = (MenuType)System.Enum.Parse(typeof(MenuType), _menu);

        currentMenu.SetActiveRecursively(false);
		currentMenu = menus[type];
		// These five menus set up their own contents and activation; every other menu is only
		// switched on.
		if(type == MenuType.SelectPack)
			currentMenu.GetComponent<SelectPack>().activateMenu(true);
		else if(type == MenuType.StartGame)
			currentMenu.GetComponent<StartGameMenu>().activateMenu(true);
		else if(type == MenuType.Credits)
			currentMenu.GetComponent<CreditsMenu>().activateMenu(true);
		else if(type == MenuType.Settings)
			currentMenu.GetComponent<SettingsMenu>().activateMenu(true);
		else if(type == MenuType.Customisation)
			currentMenu.GetComponent<Customisation>().activateMenu(true);
		else
			currentMenu.SetActiveRecursively(true);

	}
    public void DeletePrefs()
    {
        PlayerPrefs.DeleteAll();
    }
	public void ExitGame()
	{
		Application.Quit();
	}
}
