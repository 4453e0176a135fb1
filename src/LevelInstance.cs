/*
 * Runs one attempt at a level: it loads the level, watches for the end, and drives the win,
 * defeat, retry, pause and quit flows. Update checks each frame while isPlaying. No living enemies
 * starts Victory; running out of projectiles with the launcher not in flight starts a ten second
 * countdown that ends in Defeat unless a victory or StopCountdown intervenes. Projectile counts
 * live in the LevelData component filled by Level.Load and go down through
 * DecrementProjectileCount.
 */
using System;
using System.Collections;
using UnityEngine;
 
public class LevelInstance : MonoBehaviour 
{
	public PauseMenu pauseMenu;
	public FinishedMenu finishedMenu;
	public InGameMenu inGameMenu;
	public Tuto tutoMenu;
    public Level level;

	private bool isPlaying;
    private bool hasWon;
    private LevelData levelData;
	
	private bool countdownStarted;
	
	internal LevelData LevelData
	{
	    get
		{
			return this.levelData;
		}
	}
		
	void Start()
	{
        GameInstance gi = GameInstance.GetInstance();
        LevelPack lp = gi.currentLevelPack;
        if (lp != null)
        {
            // Load must run before GetComponent<LevelData> is read below, since it writes the
            // stored variables, including tutoType, into that component.
            level = lp.levels[gi.currentLevelIndex];
            level.Load();
        }

        this.levelData = GetComponent<LevelData>();
        Init();

        inGameMenu.InitProjectilePanel();
		tutoMenu.setTuto( this.levelData.tutoType );
		
		StartCoroutine(PauseABit());
	}

    /// <summary>
    /// Freezes the game for half a second of real time; realtimeSinceStartup is used because scaled
    /// time does not advance while timeScale is 0.
    /// </summary>
    IEnumerator PauseABit()
    {
        Time.timeScale = 0f;
        float pauseEndTime = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        Time.timeScale = 1;
    }
	   
	/// <summary>
	/// Resets the attempt flags, the scoring and the in-game menu; both Start and DoRetry call it
	/// after the level is loaded.
	/// </summary>
	void Init()
	{
		this.isPlaying = true;
        this.hasWon = false;
		this.countdownStarted = false;
		
		ScoringManager.Init();
		inGameMenu.init();
	}
	
	void Update() 
	{
	    if(this.isPlaying)
	    {
	        if(Input.GetKeyDown(KeyCode.N))
	        {
				StartCoroutine(Victory());
	        }
			
			// Victory sets isPlaying to false before its first yield, so this check does not start
			// it again on later frames.
			if(GameManager.GetAliveEnnemiesArray().Length == 0)
			{
				StartCoroutine(Victory());
			}
						
			if(!this.countdownStarted)
			{
				LanceurManager lanceurManager = GameManager.GetLanceurManager();
			    
			    // The countdown begins only once every projectile is spent and the launcher is not
			    // in the LAUNCHED state; countdownStarted keeps it to one coroutine.
			    if(this.GetTotalProjectileCount() <= 0 && lanceurManager.CurrentState != LanceurManager.State.LAUNCHED)
			    {
					this.countdownStarted = true;
					StartCoroutine(StartCountdown());
			    }
			}
	    }
    }
	
	IEnumerator Victory() 
	{
		Debug.Log("Victory!");

	    StopCountdown();

		Zombie[] zombieList = GameManager.GetAllZombiesArray();
		foreach(Zombie zombie in zombieList)
		{
			zombie.LaunchVictoryAnimation();
		}
		
		this.isPlaying = false;
		this.hasWon = true;

        yield return StartCoroutine(inGameMenu.FeedbackProjectilesLeft());
		
		GameInstance gameInstance = GameManager.GetGameInstance();

        // Determine medal obtained
        int[] scoreGoals = { levelData.scoreGoal0, levelData.scoreGoal1, levelData.scoreGoal2 };
        // Counts the score goals met by decrementing from 3: a score of 1500 against goals 1000,
        // 2000 and 3000 meets one, leaving medalLevel 2, so 3 - medalLevel passes 1. Each goal is
        // compared on its own, not in order.
        int medalLevel = 3;
        for (int i = 0; i < 3; i++)
        {
            if (ScoringManager.currentScore >= scoreGoals[i])
            {
                medalLevel--;
            }
        }
		gameInstance.playerData.UpdateLevelsScores(gameInstance.currentLevelIndex, ScoringManager.currentScore
            , 3 - medalLevel, GameManager.GetAllZombiesArray().Length);

        // When another level follows, it is unlocked and the win menu shown; otherwise an end
        // tutorial plays and the menu scene reloads on the credits.
        if (gameInstance.currentLevelPack.levels.Count > gameInstance.currentLevelIndex + 1)
        {
            gameInstance.playerData.UnlockLevel(gameInstance.currentLevelIndex + 1);
            LaunchWinMenu();
        }	
        else
        {
            Debug.Log("Mankind is an old story...");
            yield return StartCoroutine(tutoMenu.setEndTuto());
            yield return new WaitForSeconds(4);
            yield return StartCoroutine(tutoMenu.hideTuto());
            gameInstance.menuToReload = MenuType.Credits;
            Application.LoadLevel("MenuScene");
        }
		

        // Plays after the branch above has finished, including its waits in the last-level case.
        SoundManager smgr = GameManager.GetSoundManager();
        if (smgr){
            smgr.playSound(soundsType.victory, smgr.audio);
        }
    }
    
     /// <summary>
     /// Counts 10 down to 1 with one scaled second each, then shows 0 and calls Defeat; clearing
     /// countdownStarted ends it quietly, and a win ends it through StopCountdown.
     /// </summary>
     IEnumerator StartCountdown()
     {
         // timeScale is forced to 1 because WaitForSeconds would never elapse while it is 0.
         Time.timeScale = 1;
         inGameMenu.countdownLabel.gameObject.active = true;

         int count = 10;
         while(count > 0 )
         {
			if(!countdownStarted)
			{
				yield break;
			}
			
			if(this.hasWon)
			{
				StopCountdown();
				yield break;
			}

            inGameMenu.UpdateCountdown(count.ToString());
            yield return new WaitForSeconds(1);
            count--;     
         }
		
		if(this.hasWon)
		{
			StopCountdown();
			yield break;
		}

        inGameMenu.UpdateCountdown("0");
        Defeat(GameManager.GetAliveEnnemiesArray());
     }

    void StopCountdown()
    {
        inGameMenu.countdownLabel.gameObject.active = false;
        this.countdownStarted = false;
    }
        
	/// <summary>
	/// Plays the victory animation on each living enemy, stops every zombie and ends play before
	/// showing the defeat menu.
	/// </summary>
	void Defeat(Ennemy[] livingEnnemies)
	{
		Debug.Log ("Defeat!");

		foreach(Ennemy ennemy in livingEnnemies)
		{
			ennemy.LaunchVictoryAnimation();
		}

        Zombie[] zlist = GameManager.GetAllZombiesArray();
        foreach (Zombie zombie in zlist)
        {
            zombie.Stop();
        }

		this.isPlaying = false;	
		
		StopCountdown();
		LaunchDefeatMenu();

	    SoundManager smgr = GameManager.GetSoundManager();
	    if (smgr)
	    {
	        smgr.playSound(soundsType.failure, smgr.audio);
	    }       
    }
            
    void LaunchWinMenu()
    {
        inGameMenu.Hide();
        this.finishedMenu.SetVictory(this);   
    }
            
    void LaunchDefeatMenu()
    {
        inGameMenu.Hide();
        this.finishedMenu.SetDefeat(this);   
    }
		
	void DoRetry()
	{
		// Time must run again for the new attempt, since DoPause and PauseABit leave timeScale at
		// 0.
		Time.timeScale = 1f;
		// The old attempt's countdown and victory end here, so they reach no new attempt.
		StopAllCoroutines();
		StopCountdown();

        // Hide Menus
        this.finishedMenu.Hide();
        this.pauseMenu.Hide();
		this.inGameMenu.Show();

		Trail trail = GameManager.GetLanceurManager().Trail;
		if (trail != null)
		{
			trail.DestroyTrail();
		}

        // Destroy effect areas
        GameObject[] effArray = GameObject.FindGameObjectsWithTag("EffectArea");
        foreach(GameObject eff in effArray)
        {
            Destroy(eff);
        }

        // Destroy the projectiles that are still in fly.
        GameObject[] projectilesArray = GameObject.FindGameObjectsWithTag("Deployed Projectiles");
        foreach(GameObject projectile in projectilesArray)
        {
            Destroy(projectile);
        }

        // Avoid projectiles bouncing when destroyed. Translate them for long as they need to be destroy eventually.
        BaseProjectile[] projectilesArray2 = FindObjectsOfType(typeof(BaseProjectile)) as BaseProjectile[];
        foreach(BaseProjectile projectile in projectilesArray2)
        {
            projectile.gameObject.transform.Translate(0, -1000, 0);
        }
		
        // Level.Load rebuilds the scene and rewrites the level variables before Init resets the
        // flags and the tutorial is set again.
        this.level.Load();
		Init();
		this.tutoMenu.setTuto( this.levelData.tutoType );
		
		StartCoroutine(PauseABit());	
	}

    void DoContinue()
    {
        Debug.Log("continue");
        GameInstance.GetInstance().ContinueToNextLevel();
    }

    void DoQuit()
    {
        Time.timeScale = 1f;
        GameInstance.GetInstance().GoBackToStartGame();
    }

    /// <summary>
    /// Time stops after the menus switch; DoResume restores it to 1 and also hides the tutorial.
    /// </summary>
    void DoPause()
    {
        this.inGameMenu.Hide();
        this.pauseMenu.Show();
		
        Time.timeScale = 0f;
    }
    void DoResume()
    {
		this.inGameMenu.Show();
        this.pauseMenu.Hide();
		this.tutoMenu.gameObject.SetActiveRecursively(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Sums eight per-type counts from LevelData; Update starts the countdown when this total
    /// reaches 0.
    /// </summary>
    public int GetTotalProjectileCount()
    {
        int count = 0;
        count += this.levelData.projectileEyeCount;
        count += this.levelData.projectileFireCount;
        count += this.levelData.projectileSkullCount;
        count += this.levelData.projectileStomachCount;
        count += this.levelData.projectileScarecrowCount;
        count += this.levelData.projectileThoraxCount;
        count += this.levelData.projectileVertebraCount;
        count += this.levelData.projectileBrainCount;
        return count;
    }
	
    public int GetProjectileCount(BaseProjectile baseProjectile)
    {
		return GetProjectileCount(baseProjectile.GetProjectileType());
    }
    
	/// <summary>
	/// Types not listed in the switch log an error and count as 0.
	/// </summary>
	public int GetProjectileCount(BaseProjectile.Type _type)
    {
		switch (_type)
		{
		case BaseProjectile.Type.Brain:
			return this.levelData.projectileBrainCount;
			
		case BaseProjectile.Type.Eye:
			return this.levelData.projectileEyeCount;
			
		case BaseProjectile.Type.Scarecrow:
			return this.levelData.projectileScarecrowCount;

		case BaseProjectile.Type.Skull:
			return this.levelData.projectileSkullCount;
			
		case BaseProjectile.Type.Stomach:
			return this.levelData.projectileStomachCount;
			
		case BaseProjectile.Type.Thorax:
			return this.levelData.projectileThoraxCount;
			
		case BaseProjectile.Type.Vertebra:
			return this.levelData.projectileVertebraCount;
			
	    default:
			Debug.LogError("Unknown projectile: " + _type);
            return 0;
		}
    }
	
    /// <summary>
    /// Decrements the matching count, then refreshes that type's menu entry and the scoring shot
    /// counter; an unlisted type still reaches both calls after logging.
    /// </summary>
    public void DecrementProjectileCount(BaseProjectile baseProjectile)
    {
		BaseProjectile.Type type = baseProjectile.GetProjectileType();
		switch (type)
		{
		case BaseProjectile.Type.Brain:
			--this.levelData.projectileBrainCount;
			break;
			
		case BaseProjectile.Type.Eye:
			--this.levelData.projectileEyeCount;
			break;
			
		case BaseProjectile.Type.Scarecrow:
			--this.levelData.projectileScarecrowCount;
			break;

		case BaseProjectile.Type.Skull:
			--this.levelData.projectileSkullCount;
			break;
			
		case BaseProjectile.Type.Stomach:
			--this.levelData.projectileStomachCount;
			break;
			
		case BaseProjectile.Type.Thorax:
			--this.levelData.projectileThoraxCount;
			break;
			
		case BaseProjectile.Type.Vertebra:
			--this.levelData.projectileVertebraCount;
			break;
		
		default:
			Debug.LogError("Unknown projectile: " + type);
			break;
		}
		
        this.inGameMenu.UpdateProjectileScore(type);
		
        ScoringManager.DecrementRemainingShot();
    }

	/// <summary>
	/// Creates a new GameObject named LevelInstance carrying this component.
	/// </summary>
	static void Create()
    {
        GameObject gameObject = new GameObject("LevelInstance");
        gameObject.AddComponent<LevelInstance>();
    }
}
