/*
 * Fills the pre-level screen for GameInstance's current level: level number, three scores, stars,
 * kill count and up to four projectile slots. Everything is read again from playerData and the
 * level's LevelData each time activateMenu runs.
 */
using UnityEngine;

public class StartGameMenu : MonoBehaviour {

	public tk2dTextMesh levelNumberLabel;
	
	public tk2dTextMesh score1Label;
	public tk2dTextMesh score2Label;
	public tk2dTextMesh score3Label;
	
	public void activateMenu(bool _activate)
	{
		this.gameObject.SetActiveRecursively(true);
		
		GameInstance gInstance = GameInstance.GetInstance();
		PlayerData playerData = gInstance.playerData;
		// currentLevelIndex is zero-based, so index 0 shows "LEVEL 1".
		this.levelNumberLabel.text = "LEVEL "+(gInstance.currentLevelIndex+1);
		this.levelNumberLabel.Commit();

		PlayerData.LevelScores scores = playerData.levelsScores[gInstance.currentLevelIndex];
		
		int currentLevel = gInstance.currentLevelIndex;
		
		// A score of 0 counts as not played and is shown as "-".
		score1Label.text = (scores.score1 == 0 ? "-" : scores.score1 + "");
		score1Label.Commit();
		
		score2Label.text = (scores.score2 == 0 ? "-" : scores.score2 + "");
		score2Label.Commit();
		
		score3Label.text = (scores.score3 == 0 ? "-" : scores.score3 + "");
		score3Label.Commit();
		
		// Star i lights when the star count is at least i+1. With 2 stars, Star0 and Star1 are on
		// and Star2 is off.
		for(int i = 0; i < 3; i++)
		{
			tk2dSprite tmpStarSprite = this.transform.FindChild("Stars").FindChild("Star"+i).GetComponent<tk2dSprite>();
			
			string spriteName = (playerData.levelStars[currentLevel] >= i+1 ? "Etoile_on" : "Etoile_off" ) ;
			int spriteId = tmpStarSprite.GetSpriteIdByName(spriteName);
			
			tmpStarSprite.spriteId = spriteId;
		}
		
		Transform zombifySprites = this.transform.FindChild("KillCount");
		// Children named "1" to "15" stand for kills, and those above the recorded count are
		// hidden. For example, 4 kills hides 5 through 15. They come back on only through the
		// recursive activation at the top.
		for(int i = 1; i <= 15; i++)
		{
			if(playerData.levelZombies[currentLevel] < i)
			{
				zombifySprites.FindChild(i+"").gameObject.active = false;
			}
		}
		
		// The level is taken from the current pack at the same zero-based index.
		Level currLevel = gInstance.currentLevelPack.levels[gInstance.currentLevelIndex];
		LevelData currLevelData = currLevel.GetLevelData();
		
		// spriteNumber is the next free slot under "Projectiles". Each projectile type with a
		// count above zero takes that slot in this fixed order, getting its own sprite and count.
		int spriteNumber = 0;
		Transform projectilesTransform = this.transform.FindChild("Projectiles");
		if(currLevelData.projectileEyeCount > 0)
		{
			Transform tmpProjectileTransform = projectilesTransform.GetChild(spriteNumber);
			tk2dSprite tmpProjectileSprite = tmpProjectileTransform.GetComponent<tk2dSprite>();
			tk2dTextMesh tmpProjectileLabel = tmpProjectileTransform.GetChild(0).GetComponent<tk2dTextMesh>();
			spriteNumber++;
			
			int tmpSpriteId =  tmpProjectileSprite.GetSpriteIdByName("Oeil");					
			tmpProjectileSprite.spriteId = tmpSpriteId;
			
			tmpProjectileLabel.text = ""+currLevelData.projectileEyeCount;
			tmpProjectileLabel.Commit();
		}

		if(currLevelData.projectileScarecrowCount > 0)
		{
			Transform tmpProjectileTransform = projectilesTransform.GetChild(spriteNumber);
			tk2dSprite tmpProjectileSprite = tmpProjectileTransform.GetComponent<tk2dSprite>();
			tk2dTextMesh tmpProjectileLabel = tmpProjectileTransform.GetChild(0).GetComponent<tk2dTextMesh>();
			spriteNumber++;
			
			int tmpSpriteId =  tmpProjectileSprite.GetSpriteIdByName("Epouvantail");					
			tmpProjectileSprite.spriteId = tmpSpriteId;
			
			tmpProjectileLabel.text = ""+currLevelData.projectileScarecrowCount;
			tmpProjectileLabel.Commit();
		}

		if(currLevelData.projectileSkullCount > 0)
		{
			Transform tmpProjectileTransform = projectilesTransform.GetChild(spriteNumber);
			tk2dSprite tmpProjectileSprite = tmpProjectileTransform.GetComponent<tk2dSprite>();
			tk2dTextMesh tmpProjectileLabel = tmpProjectileTransform.GetChild(0).GetComponent<tk2dTextMesh>();
			spriteNumber++;
			
			int tmpSpriteId =  tmpProjectileSprite.GetSpriteIdByName("Crane");					
			tmpProjectileSprite.spriteId = tmpSpriteId;
			
			tmpProjectileLabel.text = ""+currLevelData.projectileSkullCount;
			tmpProjectileLabel.Commit();
		}

		if(currLevelData.projectileStomachCount > 0)
		{
			Transform tmpProjectileTransform = projectilesTransform.GetChild(spriteNumber);
			tk2dSprite tmpProjectileSprite = tmpProjectileTransform.GetComponent<tk2dSprite>();
			tk2dTextMesh tmpProjectileLabel = tmpProjectileTransform.GetChild(0).GetComponent<tk2dTextMesh>();
			spriteNumber++;
			
			int tmpSpriteId =  tmpProjectileSprite.GetSpriteIdByName("Estomac");					
			tmpProjectileSprite.spriteId = tmpSpriteId;
			
			tmpProjectileLabel.text = ""+currLevelData.projectileStomachCount;
			tmpProjectileLabel.Commit();
		}
		
		// The thorax and vertebra types are added only while one of the four slots is free, that
		// is, while spriteNumber is 3 or less.
		if(spriteNumber <= 3 && currLevelData.projectileThoraxCount > 0)
		{
			Transform tmpProjectileTransform = projectilesTransform.GetChild(spriteNumber);
			tk2dSprite tmpProjectileSprite = tmpProjectileTransform.GetComponent<tk2dSprite>();
			tk2dTextMesh tmpProjectileLabel = tmpProjectileTransform.GetChild(0).GetComponent<tk2dTextMesh>();
			spriteNumber++;
			
			int tmpSpriteId =  tmpProjectileSprite.GetSpriteIdByName("piege");					
			tmpProjectileSprite.spriteId = tmpSpriteId;
			
			tmpProjectileLabel.text = ""+currLevelData.projectileThoraxCount;
			tmpProjectileLabel.Commit();
		}
		if(spriteNumber <= 3 && currLevelData.projectileVertebraCount > 0)
		{
			Transform tmpProjectileTransform = projectilesTransform.GetChild(spriteNumber);
			tk2dSprite tmpProjectileSprite = tmpProjectileTransform.GetComponent<tk2dSprite>();
			tk2dTextMesh tmpProjectileLabel = tmpProjectileTransform.GetChild(0).GetComponent<tk2dTextMesh>();
			spriteNumber++;
			
			int tmpSpriteId =  tmpProjectileSprite.GetSpriteIdByName("Colonne");					
			tmpProjectileSprite.spriteId = tmpSpriteId;
			
			tmpProjectileLabel.text = ""+currLevelData.projectileVertebraCount;
			tmpProjectileLabel.Commit();
		}
		
		// Unused slots are hidden. With two types in use, slots 2 and 3 are hidden.
		for(int i= spriteNumber; i < 4; i++)
		{
			projectilesTransform.GetChild(i).gameObject.SetActiveRecursively(false);
		}

	}
}
