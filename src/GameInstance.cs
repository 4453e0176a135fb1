/*
 * Keeps a single persistent game object across scene loads. Awake destroys any later copy. Start
 * loads player data, marks the object to survive loads, maps levels to packs from the menu
 * buttons, and creates the scoring and upgrade objects. The navigation methods set menuToReload
 * and load the menu or game scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameInstance : MonoBehaviour
{
	public LevelPack currentLevelPack;
	public GameObject scoringSettingsPrefab;
	public GameObject upgradesPrefab;
	public int currentLevelIndex;
	/// <summary>
	/// The key is the zero-based level index, and the value is the pack's position among the
	/// children whose names start with Pack.
	/// </summary>
	internal IDictionary<int, int> packsIds;
	public MenuType menuToReload;
	internal bool isDestroyed;
	internal PlayerData playerData;
	internal GameObject zoneEndFeedack;
	internal string currentSelectedPackName = string.Empty;

	private void Awake ()
	{
		foreach (GameInstance g in FindObjectsOfType(typeof(GameInstance))) {
			if (g != this) {
				isDestroyed = true;
				DestroyImmediate (gameObject);
				break;
			}
		}
	}

	private void Start ()
	{
		playerData = new PlayerData ();
		playerData.loadPackDatas (currentLevelPack);
		menuToReload = MenuType.MainMenu;

		DontDestroyOnLoad (gameObject);
		LinkLevelsToPacks ();

		//Create parameters asset
		Instantiate (scoringSettingsPrefab);
		// The upgrade field is replaced by the clone, so GetUpgradeManager reads the clone, while
		// the scoring field still holds the prefab asset.
		upgradesPrefab = (GameObject)Instantiate (upgradesPrefab);
	}

	public void LinkLevelsToPacks ()
	{
		int i = 0;
		packsIds = new Dictionary<int, int> ();
		Transform packs = GameObject.Find ("Menus").transform.Find ("SelectPack");
		foreach (Transform pack in packs) {
			if (pack.gameObject.name.StartsWith ("Pack")) {
				foreach (Transform level in pack.transform) {
					tk2dButton btn = level.gameObject.GetComponent<tk2dButton> ();
					if (btn) {
						String name = btn.messageName;
						// The button message "StartLevel 3" gives key 2. A non-numeric suffix
						// makes Parse throw, and a repeated level number makes Add throw.
						int levTag = int.Parse (name.Replace ("StartLevel ", string.Empty));
						packsIds.Add (levTag - 1, i);
					}
				}
				i++;
			}
		}
	}

	internal void ContinueToNextLevel ()
	{
		currentLevelIndex++;
		GoBackToStartGame ();
	}

	internal void GoBackToStartGame ()
	{
		menuToReload = MenuType.SelectPack;
		Application.LoadLevel ("MenuScene");
	}

	public void LaunchGame ()
	{
		Application.LoadLevel ("Prototype");
	}

	public static GameInstance GetInstance ()
	{
		foreach (GameInstance g in FindObjectsOfType(typeof(GameInstance))) {
			if (!g.isDestroyed) {
				return g;
			}
		}
		throw new Exception ("Should not arrive here.");
	}

	public ScoringSettings GetScoringSetting ()
	{
		return scoringSettingsPrefab.GetComponent<ScoringSettings> ();
	}

	public UpgradeManager GetUpgradeManager ()
	{
		return upgradesPrefab.GetComponent<UpgradeManager> ();
	}

	public void SetZoneEndFeedback (GameObject _dyingZone)
	{
		ObjectInstantier objectInstantier = (ObjectInstantier)FindObjectOfType (typeof(ObjectInstantier));
		zoneEndFeedack = objectInstantier.Instantiate ("ZoneEnd");
		zoneEndFeedack.transform.position = _dyingZone.transform.position;
		tk2dAnimatedSprite animatedSprite = zoneEndFeedack.GetComponent<tk2dAnimatedSprite> ();
		// The feedback object is destroyed when its animation clip completes.
		animatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate (ZoneEndFeedbackDelegate);
	}

	private void ZoneEndFeedbackDelegate (tk2dAnimatedSprite sprite, int clipId)
	{
		Destroy (sprite.gameObject);
	}
}
