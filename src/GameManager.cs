/*
 * Static shortcuts that locate scene objects by name or type for other scripts. The sound and menu
 * lookups return null when their object is absent, while the others dereference the find result
 * directly.
 */
using UnityEngine;

public class GameManager {
	public static Ennemy[] GetAliveEnnemiesArray() {
		// Every active Ennemy in the scene.
		return Object.FindObjectsOfType(typeof(Ennemy)) as Ennemy[];
	}

	public static Zombie[] GetAllZombiesArray() {
		return Object.FindObjectsOfType(typeof(Zombie)) as Zombie[];
	}

	public static LanceurManager GetLanceurManager() {
		return GameObject.Find("LanceurManager").GetComponent<LanceurManager>();
	}

	public static BaseProjectile GetLaunchedProjectile() {
		LanceurManager lm = GetLanceurManager();
		// Returns null unless the launcher is in LAUNCHED, so a projectile still in the pouch is
		// not returned.
		if (lm.CurrentState == LanceurManager.State.LAUNCHED) {
			return lm.CurrentProjectile;
		}
		return null;
	}

	public static LevelInstance GetLevelInstance() {
		return GameObject.Find("LevelInstance").GetComponent<LevelInstance>();
	}

	public static GameInstance GetGameInstance() {
		return GameObject.Find("GameInstance").GetComponent<GameInstance>();
	}

	public static SoundManager GetSoundManager() {
		GameObject soundManager = GameObject.Find("SoundManager");
		return soundManager == null ? null : soundManager.GetComponent<SoundManager>();
	}

	public static MenuManager GetMenuManager() {
		GameObject menuManager = GameObject.Find("MenuManager");
		return menuManager == null ? null : menuManager.GetComponent<MenuManager>();
	}

	public static CameraManager GetCameraManager() {
		// Relies on the camera tagged MainCamera carrying this component.
		return Camera.main.GetComponent<CameraManager>();
	}
}
