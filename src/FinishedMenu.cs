/*
 * Fills an end-of-level panel with the level number, current score, stored best score and three
 * stars, then shows it. UpdateMenu reads GameInstance, ScoringManager and the running level's
 * LevelData, so these must be ready before SetVictory or SetDefeat.
 */
using UnityEngine;

public class FinishedMenu : MonoBehaviour
{
	public GameObject continueButton;
	public tk2dTextMesh scoreLabel;
	public tk2dTextMesh bestScoreLabel;
	public tk2dTextMesh levelNameLabel;
	public tk2dTextMesh[] statsLabels;
	public tk2dSprite[] starsSprites;
	
	public void UpdateMenu()
	{
		GameInstance gameInstance = GameInstance.GetInstance();
		// currentLevelIndex is zero-based, so index 0 shows "LEVEL 1".
		levelNameLabel.text = "LEVEL " + (gameInstance.currentLevelIndex + 1);
		levelNameLabel.Commit();

		scoreLabel.text = "" + ScoringManager.currentScore;
		scoreLabel.Commit();
		bestScoreLabel.text = "" + gameInstance.playerData.levelsScores[gameInstance.currentLevelIndex].score1;
		bestScoreLabel.Commit();
		
		LevelData data = GameManager.GetLevelInstance().LevelData;
		int[] scoresGoals = { data.scoreGoal0, data.scoreGoal1, data.scoreGoal2 };
		
		// Each star is judged on its own: with a score of 500 and goals 300, 600 and 900, only the
		// first star shows "Etoile_on".
		for (int i = 0; i < 3; i++)
		{
			int scored = scoresGoals[i];
			starsSprites[i].spriteId = starsSprites[i].GetSpriteIdByName
				(
						ScoringManager.currentScore >= scored ? "Etoile_on" : "Etoile_off");
		}
	}
	
	public void SetVictory(LevelInstance instance)
	{
		UpdateMenu();
		this.gameObject.SetActiveRecursively(true);
	}
	
	public void SetDefeat(LevelInstance instance)
	{
		UpdateMenu();
		this.gameObject.SetActiveRecursively(true);
		// This must follow SetActiveRecursively(true), which would otherwise turn the button back
		// on.
		continueButton.active = false;
	}
	
	public void Hide()
	{
		this.gameObject.SetActiveRecursively(false);
	}
}
