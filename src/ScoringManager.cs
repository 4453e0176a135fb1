/*
 * Keeps the static score bookkeeping for a level: counters for hits, combos, rebounds, infections
 * and deaths, plus the running score. Init runs at level start. Every setter of the
 * property-backed counters calls GameManager.GetLevelInstance() to refresh the in-game menu, so a
 * level instance must exist whenever those values change. Point values come from the
 * ScoringSettings held by the game instance.
 */
using UnityEngine;
using System.Collections;

public class ScoringManager
{
	public static ScoreFeedback ScoreFeedbackPrefab;
	
	public static int directHit = 0;
	public static int comboX2 = 0;
	public static int comboX3 = 0;
	public static int ultraCombo = 0;
	
	public static Vector3 reboundLastPos = Vector3.zero;
	public static int reboundCounter = 0;
	public static int reboundX1 = 0;
	public static int reboundXn = 0;
	
	public static int remainingShots = 0;
	
	private static int iInfectionQuantity = 0;
	public static int infectionQuantity
	{
		get
		{
			return iInfectionQuantity;
		}
		set
		{
			iInfectionQuantity = value;
			LevelInstance levelInstance = GameManager.GetLevelInstance();
			// Each change starts a new coroutine that refreshes the alive-enemy display.
			levelInstance.StartCoroutine(levelInstance.inGameMenu.UpdateAliveEnemies());
		}
	}
	
	private static int iBittenQuantity = 0;
	public static int bittenQuantity
	{
		get
		{
			return iBittenQuantity;
		}
		set
		{
			iBittenQuantity = value;
			LevelInstance levelInstance = GameManager.GetLevelInstance();
			levelInstance.StartCoroutine(levelInstance.inGameMenu.UpdateAliveEnemies());
		}
	}
	
	private static int iEnemyDeath = 0;
	public static int enemyDeath
	{
		get
		{
			return iEnemyDeath;
		}
		set
		{
		    iEnemyDeath = value;
			LevelInstance levelInstance = GameManager.GetLevelInstance();
			levelInstance.StartCoroutine(levelInstance.inGameMenu.UpdateAliveEnemies());
		}
	}
	
	static ArrayList comboArray = new ArrayList();
	
	private static int iCurrentScore = 0;
	public static int currentScore 
	{
		get
		{
			return iCurrentScore;
		}
		set
		{
			iCurrentScore = value;
			LevelInstance levelInstance = GameManager.GetLevelInstance();
			// Every score change, including each += below, refreshes the displayed score at once.
			levelInstance.inGameMenu.UpdateScore();
		}
	}
	
	public static void Init()
	{
		directHit = 0;
		comboX2 = 0;
		comboX3 = 0;
		ultraCombo = 0;
		
		reboundLastPos = Vector3.zero;
		reboundCounter = 0;
		reboundX1 = 0;
		reboundXn = 0;
		
		// These go through the properties, so the reset also refreshes the menu.
		infectionQuantity = 0;
		bittenQuantity = 0;
		enemyDeath = 0;
		
		currentScore = 0;
		comboArray.Clear();
		
		remainingShots = GameManager.GetLevelInstance().GetTotalProjectileCount();
	}
	
	public static void ResetRebound()
	{
		reboundCounter = 0;
		reboundLastPos = Vector3.zero;
	}
	
	public static void IncrementRebound(BaseProjectile proj, GameObject go)
	{
		Character character = go.GetComponent<Character>();
		// Contacts with anything that is not a character count as rebounds, and they are paid for
		// when a character is hit next.
		if(character == null)
		{
			Vector3 pos = proj.transform.position;
			float dist = (pos - reboundLastPos).magnitude;
			// A contact within 10 units of the previous one resets the count instead of adding to
			// it. Because reboundLastPos starts at zero, the first contact counts unless it lies
			// within 10 units of the origin.
			if(dist > 10)
			{
				reboundCounter ++;
			}
			else 
			{
				reboundCounter = 0;
			}
			proj.rebounds = reboundCounter;
			reboundLastPos = pos;
		}
		else
		{
			ScoringSettings ss = GameInstance.GetInstance().GetScoringSetting();
			// For example, two wall bounces more than 10 units apart leave a counter of 2, so the
			// next character hit adds reboundXnScore, and the counter then restarts.
			switch(reboundCounter)
			{
				case 0:
					break;
				case 1:
					reboundX1 ++;
					currentScore += ss.reboundX1Score;
					break;
				default:
					reboundXn ++;
					currentScore += ss.reboundXnScore;
					break;
			}
			reboundCounter = 0;
		}
	}
	
	public static void IncrementCombo(BaseProjectile proj, Ennemy enemy)
	{
		// Each enemy counts once per combo, and a repeat hit is ignored.
		foreach(Ennemy ennemyInCombo in comboArray)
		{
			if(ennemyInCombo.Equals(enemy))
			{
				return;
			}	
		}
		comboArray.Add(enemy);
		proj.combo = comboArray.Count;
		
		ScoringSettings ss = GameInstance.GetInstance().GetScoringSetting();
		// Each new enemy pays the tier of its position in the combo, so three enemies add
		// directHitScore, comboX2Score and comboX3Score, and the fourth and later each add
		// ultraComboScore.
		switch(comboArray.Count)
		{
			case 1:
			{
				directHit ++;
				currentScore += ss.directHitScore;
				break;
			}
			case 2:
			{
				comboX2 ++;
				currentScore += ss.comboX2Score;
				break;
			}
			case 3:
			{
				comboX3 ++;
				currentScore += ss.comboX3Score;
				break;
			}
			default:
			{
				ultraCombo ++;
				currentScore += ss.ultraComboScore;
				break;
			}
		}
	}
	
	public static void ResetCombo()
	{
		comboArray.Clear();
	}
	
	public static void DecrementRemainingShot()
	{
		remainingShots --;
	}
	
	public static void IncrementInfectionQuantity(Ennemy enemy)
	{
		ScoringSettings ss = GameInstance.GetInstance().GetScoringSetting();
		// Only fog and attack infections are counted, and any other type changes nothing.
		if(enemy.infectionType == Character.InfectionType.FOG)
		{
			infectionQuantity ++;
			currentScore += ss.infectionQuantityScore;
		}
		else if(enemy.infectionType == Character.InfectionType.ATTACK)
		{
			bittenQuantity ++;
			currentScore += ss.bittenQuantityScore;
		}
	}
	
	public static void DecrementInfectionQuantity(Zombie zombie)
	{
		ScoringSettings ss = GameInstance.GetInstance().GetScoringSetting();
		// This reverses exactly what IncrementInfectionQuantity added for the same infection type.
		if(zombie.infectionType == Character.InfectionType.FOG)
		{
			infectionQuantity --;
			currentScore -= ss.infectionQuantityScore;
		}
		else if(zombie.infectionType == Character.InfectionType.ATTACK)
		{
			bittenQuantity --;
			currentScore -= ss.bittenQuantityScore;
		}
	}
	
	public static void IncrementEnemyDeath(Ennemy enemy)
	{
		ScoringSettings ss = GameInstance.GetInstance().GetScoringSetting();
		enemyDeath ++;
		currentScore += ss.enemyDeathScore;
	}
}
