/*
 * Shows the player's upgrade levels on a grid of labels, plus a popup describing one chosen
 * upgrade. UpdateMenu copies levels from PlayerData into labels found by child name. ShowUpgrade
 * decodes a button's name into an upgrade type and index, stores both, and fills the popup from
 * the upgrade manager's info. activateMenu hides the popup before refreshing, and hidePopup marks
 * that no upgrade is selected with index -1.
 */
using System;
using UnityEngine;
 
public class Customisation : MonoBehaviour 
{
	public GameObject upgradePopUp;

	private Upgradables currentUpgradableType;
	private int currentUpgradableIndex;
	
	public void UpdateMenu()
	{
		PlayerData playerData = GameManager.GetGameInstance().playerData;

		tk2dTextMesh currentLabel;
		
		Transform upgrade = this.transform.FindChild("SkullColumn");
		// Each of the four columns holds children Sprite0 to Sprite2, showing indices 0 to 2 of
		// that upgrade; the bonus buttons below show index 0 only. Child names must match exactly
		// or FindChild finds nothing.
		for(int i=0; i<3; ++i)
		{
			currentLabel = upgrade.FindChild("Sprite"+i).FindChild("LevelLabel").GetComponent<tk2dTextMesh>();
			currentLabel.text=""+playerData.projectilesLevels[Upgradables.Skull][i];
			currentLabel.Commit();
		}
		
		upgrade = this.transform.FindChild("StomachColumn");
		for(int i=0; i<3; ++i)
		{
			currentLabel = upgrade.FindChild("Sprite"+i).FindChild("LevelLabel").GetComponent<tk2dTextMesh>();
			currentLabel.text=""+playerData.projectilesLevels[Upgradables.Stomach][i];
			currentLabel.Commit();
		}
		
		upgrade = this.transform.FindChild("EyeColumn");
		for(int i=0; i<3; ++i)
		{
			currentLabel = upgrade.FindChild("Sprite"+i).FindChild("LevelLabel").GetComponent<tk2dTextMesh>();
			currentLabel.text=""+playerData.projectilesLevels[Upgradables.Eye][i];
			currentLabel.Commit();
		}
						
		upgrade = this.transform.FindChild("LanceurColumn");
		for(int i=0; i<3; ++i)
		{
			currentLabel = upgrade.FindChild("Sprite"+i).FindChild("LevelLabel").GetComponent<tk2dTextMesh>();
			currentLabel.text=""+playerData.projectilesLevels[Upgradables.Lanceur][i];
			currentLabel.Commit();
		}		
		
		upgrade = this.transform.FindChild("BonusColumn");
		
		currentLabel = upgrade.FindChild("ColonneButton").FindChild("LevelLabel").GetComponent<tk2dTextMesh>();
		currentLabel.text=""+playerData.projectilesLevels[Upgradables.Colonne][0];
		currentLabel.Commit();
		
		currentLabel = upgrade.FindChild("BrainButton").FindChild("LevelLabel").GetComponent<tk2dTextMesh>();
		currentLabel.text=""+playerData.projectilesLevels[Upgradables.Brain][0];
		currentLabel.Commit();
		
		currentLabel = upgrade.FindChild("ScarecrowButton").FindChild("LevelLabel").GetComponent<tk2dTextMesh>();
		currentLabel.text=""+playerData.projectilesLevels[Upgradables.Scarecrow][0];
		currentLabel.Commit();
		
		currentLabel = upgrade.FindChild("CageButton").FindChild("LevelLabel").GetComponent<tk2dTextMesh>();
		currentLabel.text=""+playerData.projectilesLevels[Upgradables.Cage][0];
		currentLabel.Commit();
	}
		
	public void activateMenu(bool _activate)
	{
		this.gameObject.SetActiveRecursively(_activate);
		// Runs after the recursive activation so the popup ends hidden even when it sits under
		// this object.
		hidePopup();
		UpdateMenu();
	}
	
	public void ShowUpgrade(string _upgrade)
	{
		PlayerData playerData = GameManager.GetGameInstance().playerData;
		
		//Get index from the last character of the name
		currentUpgradableIndex = int.Parse( _upgrade.Substring( _upgrade.Length-1 ));
		
		//Remove index from the string and convert into enum
		currentUpgradableType = (Upgradables)Enum.Parse( typeof(Upgradables), _upgrade.Substring(0,_upgrade.Length-1));
		
		// The popup's values come from two lookups with the same type and index: price and
		// description from this info, current level from PlayerData.
		UpgradeManager.UpgradeInfos upgradeInfo = GameManager.GetGameInstance().GetUpgradeManager().upgradesInfos[currentUpgradableType][currentUpgradableIndex];
		
		tk2dTextMesh currentLabel;
		currentLabel = upgradePopUp.transform.FindChild("UpgradeCost").GetComponent<tk2dTextMesh>();
		currentLabel.text = "Cost : "+upgradeInfo.basePrice;
		currentLabel.Commit();
		
		currentLabel = upgradePopUp.transform.FindChild("UpgradeTitle").GetComponent<tk2dTextMesh>();
		currentLabel.text = ""+currentUpgradableType;
		currentLabel.Commit();
        
		currentLabel = upgradePopUp.transform.FindChild("UpgradeLevel").GetComponent<tk2dTextMesh>();
		currentLabel.text=""+playerData.projectilesLevels[currentUpgradableType][currentUpgradableIndex];
		currentLabel.Commit();
			
		currentLabel = upgradePopUp.transform.FindChild("UpgradeDescription").GetComponent<tk2dTextMesh>();
		currentLabel.text=upgradeInfo.description;
		currentLabel.Commit();
		
		upgradePopUp.SetActiveRecursively(true);
	}
	
	public void hidePopup()
	{
		// -1 marks that no upgrade is selected until ShowUpgrade sets a new index.
		currentUpgradableIndex = -1;
		upgradePopUp.SetActiveRecursively(false);
	}
}
