/*
 * Drives the in-game HUD built with tk2d text meshes, showing the score, each projectile type's
 * remaining count, a countdown and the alive-enemy count, and spawning floating score popups. init
 * builds a projectile-type-to-label map once, refreshes every label from ScoringManager,
 * LevelInstance and GameManager, then activates the menu. The other methods refresh single labels
 * as play goes on. FeedbackProjectilesLeft reads that map to turn leftover projectiles into score,
 * so it needs init to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InGameMenu : MonoBehaviour {

	public LevelInstance	levelInstance;
	public tk2dTextMesh		scoreLabel;
	public tk2dTextMesh		aliveEnemiesLabel;
	public tk2dTextMesh 	countdownLabel;
	public GameObject 		projectileChoice;
	public ScoreFeedback	scoreFeedbackPrefab;

	public IDictionary<BaseProjectile.Type, tk2dTextMesh> projectileScoresLabel;

	public void initProjectilesLabel()
	{
		projectileScoresLabel = new Dictionary<BaseProjectile.Type, tk2dTextMesh>();

		foreach (BaseProjectile.Type _type in System.Enum.GetValues(typeof(BaseProjectile.Type)))
		{
			// Each enum value needs a child named after it plus "Button", holding a "CounterMesh"
			// child.
			projectileScoresLabel.Add(_type, projectileChoice.transform.FindChild(_type + "Button").FindChild("CounterMesh").GetComponent<tk2dTextMesh>());
		}
	}

	public void init()
	{
		// The map is built only on the first call, so later calls from Show reuse it.
		if (projectileScoresLabel == null)
		{
			initProjectilesLabel();
		}

		UpdateScore();

		foreach (BaseProjectile.Type _type in System.Enum.GetValues(typeof(BaseProjectile.Type)))
		{
			UpdateProjectileScore(_type);
		}

		gameObject.SetActiveRecursively(true);

		//aliveEnemies update next frame
		StartCoroutine(UpdateAliveEnemies());
	}

	public void UpdateProjectileScore(BaseProjectile.Type _type)
	{
		// Counts come from the assigned levelInstance field, not from GameManager's level
		// instance.
		projectileScoresLabel[_type].text = "" + levelInstance.GetProjectileCount(_type);
		projectileScoresLabel[_type].Commit();
	}

	public void UpdateScore()
	{
		scoreLabel.text = "" + ScoringManager.currentScore;
		scoreLabel.Commit();
	}

	public void UpdateCountdown(string _s)
	{
		countdownLabel.text = _s;
		countdownLabel.Commit();
	}

	public IEnumerator UpdateAliveEnemies ()
	{
		yield return new WaitForSeconds(0.02f);

		aliveEnemiesLabel.text = "" + GameManager.GetAliveEnnemiesArray().Length;
		aliveEnemiesLabel.Commit();
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

	public void Show()
	{
		init();
		gameObject.SetActiveRecursively(true);
	}

	public void InitProjectilePanel()
	{
		LevelInstance _levelInstance = GameManager.GetLevelInstance();
		LevelData _levelData = _levelInstance.LevelData;

		InitProjectilePanel(_levelData.projectileEyeCount, "Eye");
		InitProjectilePanel(_levelData.projectileSkullCount, "Skull");
		InitProjectilePanel(_levelData.projectileStomachCount, "Stomach");
		InitProjectilePanel(_levelData.projectileScarecrowCount, "Scarecrow");
		InitProjectilePanel(_levelData.projectileThoraxCount, "Thorax");
		InitProjectilePanel(_levelData.projectileVertebraCount, "Vertebra");
		InitProjectilePanel(_levelData.projectileBrainCount, "Brain");
	}

	private void InitProjectilePanel(int count, string name)
	{
		if (count == 0) {
			// A projectile with no stock in this level gets its button moved to x = -10000 while
			// it stays active.
			projectileChoice.transform.FindChild(name + "Button").position = new Vector3 (-10000, 0, 0);
		}
	}

	public void setScoreFeedback(Vector3 _pos, string _text, Color _color)
	{
		StartCoroutine (setScoreFeedback (_pos, _text, _color, 0.0f, string.Empty));
	}
	
	public void setScoreFeedback(Vector3 _pos, string _text, Color _color, float _delay)
	{
		StartCoroutine (setScoreFeedback (_pos, _text, _color, _delay, string.Empty));
	}

	/// <summary>
	/// Coroutine that waits _delay seconds, then spawns a popup at _pos and writes its text, colour
	/// and bonus line before committing both meshes.
	/// </summary>
	public IEnumerator setScoreFeedback(Vector3 _pos, string _text, Color _color, float _delay, string _bonus)
	{
		yield return new WaitForSeconds(_delay);

		ScoreFeedback fbk = (ScoreFeedback)Instantiate(scoreFeedbackPrefab, _pos, Quaternion.identity);
		tk2dTextMesh label = fbk.GetComponent<tk2dTextMesh>();
		label.text = _text;
		label.color = _color;
		fbk.bonus.text = _bonus;
		label.Commit();
		fbk.bonus.Commit();
	}

	/// <summary>
	/// Runs at once rather than as a coroutine, sets the popup to move right with heightMax 50, and
	/// returns it so the caller can reparent it.
	/// </summary>
	public ScoreFeedback setScoreFeedbackRight(Vector3 _pos, string _text, Color _color)
	{
		ScoreFeedback fbk = (ScoreFeedback)Instantiate(scoreFeedbackPrefab, _pos, Quaternion.identity);
		tk2dTextMesh label = fbk.GetComponent<tk2dTextMesh>();
		label.text = _text;
		label.color = _color;
		fbk.direction = Vector3.right;
		fbk.bonus.text = string.Empty;
		fbk.heightMax = 50;
		label.Commit();
		fbk.bonus.Commit();

		return fbk;
	}

	public IEnumerator FeedbackProjectilesLeft()
	{
		foreach (KeyValuePair<BaseProjectile.Type, tk2dTextMesh> pair in projectileScoresLabel)
		{
			// The label text is compared and parsed, so it must be current.
			if (pair.Value.text != "0")
			{
				ScoreFeedback fbk = setScoreFeedbackRight(pair.Value.transform.parent.position + Vector3.right * 40, "x 400", Color.white);
				fbk.transform.parent = pair.Value.transform.parent;
				// A label reading "3" adds 1200 to the score.
				ScoringManager.currentScore += 400 * System.Convert.ToInt32(pair.Value.text);

				// Half a second passes after each paying label, and two seconds after the whole
				// loop.
				yield return new WaitForSeconds(0.5f);
			}
		}

		yield return new WaitForSeconds(2.0f);
	}
}
