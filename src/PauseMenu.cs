/*
 * Shows or hides the pause menu by toggling its whole hierarchy.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
}
