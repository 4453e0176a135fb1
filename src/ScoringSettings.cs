/*
 * Holds the points for each scoring event and survives scene loads, and ScoringManager reads these
 * values through the game instance. The second group of fields is overwritten every frame with
 * ScoringManager's counters, so in the inspector it shows the live tallies and not settings.
 */
using UnityEngine;

public class ScoringSettings : MonoBehaviour
{
	public int directHitScore;
	public int comboX2Score;
	public int comboX3Score;
	public int ultraComboScore;
	public int reboundX1Score;
	public int reboundXnScore;
	public int remainingShotsScore;
	public int infectionQuantityScore;
	public int bittenQuantityScore;
	public int enemyDeathScore;
	
	public int directHit;
	public int comboX2;
	public int comboX3;
	public int ultraCombo;
	public int reboundX1;
	public int reboundXn;
	public int remainingShots;
	public int infectionQuantity;
	public int bittenQuantity;
	public int enemyDeath;
	public int currentScore;

	void Start ()
	{
        DontDestroyOnLoad(gameObject);
	}
	
	void Update ()
	{
		directHit = ScoringManager.directHit;
		comboX2 = ScoringManager.comboX2;
		comboX3 = ScoringManager.comboX3;
		ultraCombo = ScoringManager.ultraCombo;
		reboundX1 = ScoringManager.reboundX1;
		reboundXn = ScoringManager.reboundXn;
		remainingShots = ScoringManager.remainingShots;
		infectionQuantity = ScoringManager.infectionQuantity;
		bittenQuantity = ScoringManager.bittenQuantity;
		enemyDeath = ScoringManager.enemyDeath;
		currentScore = ScoringManager.currentScore;
	}
}
