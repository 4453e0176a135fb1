using System;

/// <summary>
/// Type of menu accessible.
/// </summary>
public enum MenuType {
	/// <summary>
	/// Loading is value 0, so an unset or default MenuType reads as Loading.
	/// </summary>
	Loading, MainMenu, SelectPack, Settings, StartGame, Credits, Customisation
}
