/*
 * Drives the pack-selection screen. Packs are children whose names start with "Pack", and each
 * pack holds "Point" children: buttons whose message is "StartLevel N". Picking a pack zooms the
 * main camera onto it, grays the other packs and draws a path through the open level points. While
 * zoomed in, the back button is rewired to zoom out, and after the zoom-out it sends "ShowMenu
 * MainMenu" again. Packs are matched to playerData.packsStates by a running index in child order.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SelectPack : MonoBehaviour {

	// Liste des points de passage des stages décoincé pour le pack en cours.
	IList<Vector3> packUnlockedLevels;

	GameObject oCurrentPack;
	public int zoomedOrtographicSize = 230;
	
	/// <summary>
	/// Setting a non-null pack rebuilds the list of its open level positions and hands that list to
	/// PackLevelsPath as its nodes. Setting null only clears the field.
	/// </summary>
	public GameObject currentPack
	{
		get
		{
			return this.oCurrentPack;
		}
		set
		{
			this.oCurrentPack = value;
			if(value)
			{
				this.fillPackLevels(value);
				this.GetComponent<PackLevelsPath>().nodes = this.packUnlockedLevels;
			}
		}
	}
	
	/// <summary>
	/// Takes a one-based level number as text and stores it zero-based. The pack name is saved
	/// first because MainCameraDeZoom clears it to "". Putting it back lets the StartGame menu see
	/// it, and lets activateMenu jump straight back onto this pack later.
	/// </summary>
	public IEnumerator StartLevel (string _levelIndex) {
		int levelIndex=  int.Parse(_levelIndex);
		GameInstance gi = GameInstance.GetInstance();
		string bkpPackName = gi.currentSelectedPackName;
		gi.currentLevelIndex = levelIndex - 1;
		yield return StartCoroutine(MainCameraDeZoom());
		gi.currentSelectedPackName =  bkpPackName;
		GameObject.Find("MenuManager").GetComponent<MenuManager>().ShowMenu("StartGame");
		
		this.enablePacksColliders(true);
	}
	
	/// <summary>
	/// This single-argument form exists so a button message can call it. It starts the animated
	/// zoom and ends at once.
	/// </summary>
	public IEnumerator ZoomOnPack(string _pack) {
		StartCoroutine(this.ZoomOnPack(_pack, false));
		yield break;
	}

	/// <summary>
	/// When directZoom is true, the lerp factor is 1, so the camera arrives in one frame.
	/// activateMenu uses this when reopening on a pack already chosen.
	/// </summary>
	public IEnumerator ZoomOnPack(string _pack, bool directZoom) {
		
		GameObject pack = this.transform.FindChild(_pack).gameObject;
		Vector3 pos = pack.transform.position;
		
		this.currentPack = pack;
		
		GameInstance.GetInstance().currentSelectedPackName = _pack;
		
		// Pack colliders stay off while zoomed in, so other packs can't be picked. Only this
		// pack's open level points are enabled, and only after the zoom ends.
		this.enablePacksColliders(false);
		
		yield return StartCoroutine(MainCameraZoom(pos, directZoom));
		
		pack.transform.FindChild("ZoneEnded").gameObject.active = false;
		StartCoroutine(this.GetComponent<PackLevelsPath>().drawPath());
		
		this.enablePackLevelsColliders(pack, true);
	}
	
	

	/// <summary>
	/// Eases the camera position toward the pack and its size toward zoomedOrtographicSize. The
	/// view is kept inside the area seen before zooming, and the back button stays pinned to the
	/// bottom-left corner.
	/// </summary>
	public IEnumerator MainCameraZoom(Vector3 _pos, bool _directZoom)
	{
		
		Transform BackButtonTransform = this.transform.FindChild("BackButton");

		Camera cam = Camera.main;
		// Assumes a 4:3 screen, so half the view width is the orthographic size times 4/3.
		float screenRatio = 4f/3;
		// These edges are read before any change, so they are the right and top world edges of the
		// unzoomed view. The clamp below treats them as symmetric around the origin.
		Vector3 tmpCamPosition = cam.ViewportToWorldPoint(new Vector3(1f, 0f, 0f));
		float xLimit = tmpCamPosition.x;
		tmpCamPosition = cam.ViewportToWorldPoint(new Vector3(0f, 1f, 0f));
		float yLimit = tmpCamPosition.y;
		
		tk2dButton button = BackButtonTransform.gameObject.GetComponent<tk2dButton>();
		button.targetObject = this.gameObject;
		button.messageName = "MainCameraDeZoom";
		if(button.collider){
			button.collider.enabled = false;
		}
		
		float packColor = 1f;
		// Stops within 1 unit of the target size. At 60 fps the factor is 3 × 1/60 = 0.05, so
		// going from 384 to 230 the first step shrinks the size by 154 × 0.05 ≈ 7.7.
		while(Mathf.Abs(cam.orthographicSize-zoomedOrtographicSize) > 1)
		{
			float speed = (_directZoom ? 1f : Time.deltaTime * 3);
			Vector3 tmpPosition = Vector3.Lerp(cam.transform.position, _pos, speed);
			float tmpSize = cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, zoomedOrtographicSize, speed);
			// Keeps the view's edges inside the limits. For example, with xLimit 512 and size 230,
			// x stays within ±(512 − 306.7).
			cam.transform.position = new Vector3(Mathf.Clamp(tmpPosition.x, -xLimit+tmpSize*screenRatio, xLimit-tmpSize*screenRatio),
			                                     Mathf.Clamp(tmpPosition.y, -yLimit+tmpSize, yLimit-tmpSize),
			                                     0);
			Vector3 BackButtonPos = cam.ViewportToWorldPoint(Vector3.zero);
			BackButtonTransform.localPosition = new Vector3(BackButtonPos.x, BackButtonPos.y, -1);
			// Scale is relative to 384, the full-view size, so the button keeps the same on-screen
			// size.
			BackButtonTransform.localScale = new Vector3(tmpSize/384, tmpSize/384, 1);
			
			// packColor falls from 1 toward 0, and grayPacks turns it into a gray level from full
			// color down to 0.5.
			packColor = Mathf.Lerp(packColor, 0, speed);
			this.grayPacks(packColor);

			yield return 0;
		}
		
		cam.orthographicSize = zoomedOrtographicSize;
		
		Vector3 backButtonPos = cam.ViewportToWorldPoint(Vector3.zero);
		BackButtonTransform.localPosition = new Vector3(backButtonPos.x, backButtonPos.y, -1);
		
		button.collider.enabled = true;
		this.grayPacks(0f);
	}
	
	
	/// <summary>
	/// Reverses MainCameraZoom. It disables packs and level points and removes the path, then eases
	/// back to position zero and size 384. Finally it restores pack colors, clears the selected
	/// pack and re-enables the packs.
	/// </summary>
	public IEnumerator MainCameraDeZoom()
	{
		
		Transform BackButtonTransform = this.transform.FindChild("BackButton");
		
		Camera cam = Camera.main;
		
		tk2dButton button = BackButtonTransform.gameObject.GetComponent<tk2dButton>();
		button.targetObject = GameObject.Find("MenuManager");
		button.messageName = "ShowMenu MainMenu";
		button.collider.enabled = false;
		// Reads currentPack, so it must run while a pack is selected; with a null pack this call
		// throws.
		this.enablePackLevelsColliders(this.currentPack, false);
		this.enablePacksColliders(false);
		this.GetComponent<PackLevelsPath>().deletePath();
		
		float packColor = 0f;
		while(Mathf.Abs(cam.orthographicSize-384) > 1)
		{
			float speed = Time.deltaTime * 3;
			cam.transform.position = Vector3.Lerp(cam.transform.position, Vector3.zero, speed);
			float tmpSize = cam.orthographicSize = Mathf.Lerp(cam.orthographicSize,384, speed);
			Vector3 backButtonPos = cam.ViewportToWorldPoint(Vector3.zero);
			BackButtonTransform.localPosition = new Vector3(backButtonPos.x, backButtonPos.y, -1);
			BackButtonTransform.localScale = new Vector3(tmpSize/384, tmpSize/384, 1);
			
			packColor = Mathf.Lerp(packColor, 1, speed);
			this.grayPacks(packColor);
			yield return 0;
		}
		
		cam.transform.position = Vector3.zero;
		cam.orthographicSize = 384;
		
		Vector3 BackButtonPos = cam.ViewportToWorldPoint(Vector3.zero);
		BackButtonTransform.localPosition = new Vector3(BackButtonPos.x, BackButtonPos.y, -1);
		
		button.collider.enabled = true;
		
		this.grayPacks(1f);
		
		this.currentPack = null;
		GameInstance.GetInstance().currentSelectedPackName = "";
		this.enablePacksColliders(true);
		// Also sets every child active again.
		this.setPacksTextures(true);
	}

	/// <summary>
	/// Makes index pointId−1 hold the position of "PointN" when its level is open, padding any gap
	/// with Vector3.zero. For example, if Point1 and Point3 are open but Point2 is not, the list is
	/// [p1, zero, p3].
	/// </summary>
	void fillPackLevels(GameObject _pack)
	{
		if(this.packUnlockedLevels == null)
		{
			this.packUnlockedLevels = new List<Vector3>();
		}
		
		this.packUnlockedLevels.Clear();
			
		PlayerData playerData = GameManager.GetGameInstance().playerData;
		
		foreach(Transform point in _pack.transform)
		{
			if(point.gameObject.name.StartsWith("Point"))
			{
				string message = point.gameObject.GetComponent<tk2dButton>().messageName;
				// Level ids are one-based, while levelsStates is indexed from zero.
				int levelId = int.Parse(message.Replace("StartLevel ", ""));
				if(playerData.levelsStates[levelId - 1] == PlayerData.LockState.Open)
				{
					int pointId = int.Parse(point.gameObject.name.Replace("Point", ""));
					
					int packCount = this.packUnlockedLevels.Count;
					
					if(pointId > packCount)
					{
						for(int i = packCount; i < pointId; i++)
						{
							this.packUnlockedLevels.Add(Vector3.zero);
						}
					}
					
					this.packUnlockedLevels[pointId - 1] = point.position;
				}
			}
		}
	}
	
	/// <summary>
	/// index counts only children that have a collider and a name starting with "Pack", so it lines
	/// up with packsStates in child order. Locked packs keep their collider state unchanged.
	/// </summary>
	void enablePacksColliders(bool _enable)
	{
		PlayerData playerData = GameManager.GetGameInstance().playerData;
		int index = 0;
		foreach(Transform pack in this.transform)
		{
			if(pack.gameObject.collider && pack.gameObject.name.StartsWith("Pack"))
			{
				if(playerData.packsStates[index] == PlayerData.LockState.Open)
					pack.gameObject.collider.enabled = _enable;
				index++;
			}
		}
	}

	/// <summary>
	/// Every child with a tk2dButton must carry a "StartLevel N" message, or int.Parse throws. Open
	/// points are shown or hidden as a whole, and locked ones are left alone. A non-zero score1
	/// swaps all of a point's sprites to the validated one.
	/// </summary>
	void enablePackLevelsColliders(GameObject _pack, bool _enable)
	{
		PlayerData playerData = GameManager.GetGameInstance().playerData;

		foreach(Transform point in _pack.transform)
		{
			tk2dButton tmpButton = point.gameObject.GetComponent<tk2dButton>();
			if(tmpButton)
			{
				string message = tmpButton.messageName;
				int levelId = int.Parse(message.Replace("StartLevel ", ""));
				if(playerData.levelsStates[levelId - 1] == PlayerData.LockState.Open)
				{
					point.gameObject.SetActiveRecursively(_enable);
					if(playerData.levelsScores[levelId - 1].score1 != 0)
					{
						tk2dSprite tmpPointSprite = point.gameObject.GetComponent<tk2dSprite>();
						
						int spriteId = tmpPointSprite.GetSpriteIdByName("UI_town_valid");
						
						tmpPointSprite.spriteId = spriteId;
						tmpButton.buttonDownSprite = "UI_town_valid";
						tmpButton.buttonPressedSprite = "UI_town_valid";
						tmpButton.buttonUpSprite = "UI_town_valid";
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps 0..1 to a gray level of 0.5..1, so 0 gives 0.5 and 1 gives full color. The selected
	/// pack is skipped and keeps its own color.
	/// </summary>
	void grayPacks(float _percentage)
	{
		foreach(Transform pack in this.transform)
		{
			if(pack.gameObject.name.StartsWith("Pack") && pack.gameObject != this.currentPack)
			{
				float dif = .5f*(1+_percentage);
				pack.gameObject.GetComponent<tk2dSprite>().color = new Color(dif, dif, dif, 1);
			}
		}
	}


	/// <summary>
	/// If a pack name is still stored, as it is after StartLevel, the menu jumps straight onto that
	/// pack with no animation.
	/// </summary>
	public void activateMenu (bool _activate) {
		this.gameObject.active = _activate;
		this.setPacksTextures(_activate);
		string packName = GameManager.GetGameInstance().currentSelectedPackName;
		if(_activate && packName != "")
		{
			this.StartCoroutine(ZoomOnPack(packName, true));
		}
	}



	/// <summary>
	/// The sprite is UI_packN, with N one-based, plus "_lock" when the pack is locked; a locked
	/// pack also gets its collider turned off. An open pack shows ZoneEnded only if the next pack
	/// is open too, so the last pack never shows it. The active flag is set on every child, the
	/// back button included.
	/// </summary>
	void setPacksTextures(bool _activate)
	{
		PlayerData playerData = GameManager.GetGameInstance().playerData;
		int index = 0;
		foreach(Transform pack in this.transform)
		{

			if(pack.gameObject.collider
			   && pack.gameObject.name.StartsWith("Pack"))
			{
				tk2dSprite tmpPackSprite = pack.gameObject.GetComponent<tk2dSprite>();
				int spriteId;
				
				string spriteName = "UI_pack" + (index+1);
				// A locked pack uses the "_lock" sprite and cannot be clicked.
				if(playerData.packsStates[index] == PlayerData.LockState.Locked)
				{
					spriteName += "_lock";
					spriteId = tmpPackSprite.GetSpriteIdByName(spriteName);
					pack.gameObject.collider.enabled = false;
					pack.transform.FindChild("ZoneEnded").gameObject.active = false;
					
				}
				else
				{
					pack.gameObject.collider.enabled = true;
					spriteId = tmpPackSprite.GetSpriteIdByName(spriteName);
					// The length check stops the last pack from reading past the end of the array.
					if(playerData.packsStates.Length > index+1 && playerData.packsStates[index+1] == PlayerData.LockState.Open)
					{
						pack.transform.FindChild("ZoneEnded").gameObject.active = true;
					}
					else
					{
						pack.transform.FindChild("ZoneEnded").gameObject.active = false;
					}
				}
				tmpPackSprite.spriteId = spriteId;
				
				index++;
			}
			pack.gameObject.active = _activate;
		}	
	}

}
