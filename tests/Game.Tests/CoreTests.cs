/*
 * Checks the game's core pieces without aiming shots: progress saved to the prefs file and read
 * back, a level's loaded objects and locale-proof decimals, the paused start and the tutorial,
 * combo and rebound scoring, a spine's clips, rising score texts and waypoint sleeps. Most facts
 * load a level with PlayLevel, move time with Host.Run or Host.Frame, then inspect objects found
 * through One and All. Each fact gets its own prefs file from the base constructor, and facts run
 * one at a time, so the shared game instance and time scale pass cleanly from one fact to the
 * next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's own classes that the jobs rest on, as the example's scenes join them.</summary>
public class CoreTests : GameTest
{
	[Fact]
	public void ProgressIsSavedToThePrefsFileAndReadBack()
	{
		PlayerData data = Game.playerData;
		// Four results for level 0; after the reload only the three best scores are expected,
		// highest first, so the 100 drops out.
		data.UpdateLevelsScores(0, 500, 1, 2);
		data.UpdateLevelsScores(0, 700, 2, 1);
		data.UpdateLevelsScores(0, 600, 3, 3);
		data.UpdateLevelsScores(0, 100, 3, 0);
		// Opening level 2 is expected to open pack 1 as well, while level 1 stays locked.
		data.UnlockLevel(2);
		// Restarting on the same prefs file makes the checks below read what reached the file;
		// Game is fetched again so they see the reloaded data.
		Player.Start(prefs);
		data = Game.playerData;
		Assert.Equal(new[] { 700, 600, 500 }, new[] { data.levelsScores[0].score1, data.levelsScores[0].score2, data.levelsScores[0].score3 });
		Assert.Equal(2, data.levelStars[0]);
		Assert.Equal(3, data.levelZombies[0]);
		Assert.Equal(PlayerData.LockState.Open, data.levelsStates[2]);
		Assert.Equal(PlayerData.LockState.Locked, data.levelsStates[1]);
		Assert.Equal(PlayerData.LockState.Open, data.packsStates[1]);
	}

	[Fact]
	public void ALevelLoadsItsObjectsWithTheirSavedValuesAndReferences()
	{
		PlayLevel(0);
		Peon[] peons = All<Peon>();
		Assert.Equal(2, peons.Length);
		Peon patrol = peons.Single(p => p.wayPoints.Length == 2);
		Assert.Equal(new[] { 560f, 860f }, patrol.wayPoints.Select(w => w.transform.position.x));
		Assert.Equal(2f, patrol.wayPoints[1].sleepTime);
		// The patrol's waypoint is the scene's own WayPoint object, so references saved in a level
		// resolve to the objects loaded with it.
		Assert.Contains(patrol.wayPoints[0], All<WayPoint>());
		Assert.Equal(Character.Direction.LEFT, peons.Single(p => p != patrol).direction);
		Assert.Equal(3, One<LevelData>().projectileSkullCount);
		Assert.Equal(2048, GameObject.Find("LevelLimit").transform.position.x);
		Assert.Equal(new Vector3(200, 120, 0), GameObject.Find("Lanceur").transform.position);
		Assert.Equal(3, GameObject.Find("Relief").transform.childCount);
		Assert.Equal("BackgroundFar", GameObject.Find("ParallaxLayerFar").transform.GetChild(0).name);
		Assert.Contains("SkullButton [UI_button_Skull]\n        CounterMesh \"3\"", Do("screen"));
	}

	[Fact]
	public void ALevelsDecimalsReadTheSameUnderAnyLocale()
	{
		// The value is written with a point, while de-DE reads a comma as the decimal separator,
		// so culture-bound parsing would not give 120.5.
		Game.currentLevelPack.levels[0].variables.Find(g => g.key == "Lanceur.y").val = "120.5";
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			PlayLevel(0);
			Assert.Equal(120.5f, GameObject.Find("Lanceur").transform.position.y);
		}
		finally
		{
			// Restored in finally so that later facts start under the original culture even when
			// an assert fails.
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ALevelStartsPausedForHalfASecondThenItsTutorialSlidesInAndAClickDismissesIt()
	{
		Game.LaunchGame();
		Host.Run(0.1f);
		Transform tuto = One<Tuto>().transform;
		Vector3 hidden = tuto.localPosition;
		// At 0.4 s the level is still paused and the tutorial sits where it was at 0.1 s; by 0.6 s
		// time runs, and by 1.7 s the tutorial has slid in.
		Host.Run(0.3f);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(hidden, tuto.localPosition);
		Host.Run(0.2f);
		Assert.Equal(1, Time.timeScale);
		Host.Run(1.1f);
		Assert.Equal(new Vector3(0, 100, 0.3f), tuto.localPosition);
		Assert.Contains("TutoSprite [TutoSkull]", Do("screen"));
		Do("click Tuto", "wait 1.1");
		Assert.False(tuto.gameObject.active);
	}

	[Fact]
	public void CombosCountEachPersonOnceAndReboundsNeedTenUnitsBetweenTouches()
	{
		PlayLevel(0);
		BaseProjectile skull = One<SkullProjo>();
		Peon[] people = All<Peon>().Concat(All<Peon>().Select(p => ((GameObject)Object.Instantiate(p.gameObject)).GetComponent<Peon>())).ToArray();
		foreach (Peon p in new[] { people[0], people[0], people[1], people[2], people[3] }) ScoringManager.IncrementCombo(skull, p);
		// The repeated person adds nothing: four distinct people score 500 + 1000 + 2000 + 3000 =
		// 6500, and the combo reaches 4.
		Assert.Equal(500 + 1000 + 2000 + 3000, ScoringManager.currentScore);
		Assert.Equal(4, skull.combo);
		GameObject ground = GameObject.Find("Ground");
		foreach (float x in new[] { 100f, 105f, 150f, 250f })
		{
			skull.transform.position = new Vector3(x, 0, 0);
			// Touches at 100, 105, 150 and 250 are expected to count two rebounds; the step from
			// 100 to 105 is under ten units.
			ScoringManager.IncrementRebound(skull, ground);
		}
		Assert.Equal(2, skull.rebounds);
		ScoringManager.IncrementRebound(skull, people[0].gameObject);
		// A person hit after the rebounds adds 600, so the score is 7100 and the in-game label
		// shows that total.
		Assert.Equal(6500 + 600, ScoringManager.currentScore);
		Assert.Equal("7100", One<InGameMenu>().scoreLabel.ShownText);
	}

	[Fact]
	public void ASpineGoesDownWhenItsTimeIsUpAndGoesAwayWhenThatClipEnds()
	{
		PlayLevel(1);
		var spine = (GameObject)Object.Instantiate(One<VertebraProjo>().spinePrefab, new Vector3(900, 0, 0), Quaternion.identity);
		// With a 0.3 s lifetime the Down clip plays by 0.4 s, and by 0.9 s the object is
		// destroyed, which Unity's == null then reports.
		spine.GetComponent<Spine>().lifetime = 0.3f;
		Host.Run(0.4f);
		Assert.Equal("Down", spine.GetComponent<tk2dAnimatedSprite>().CurrentClipName);
		Host.Run(0.5f);
		Assert.True(spine == null);
	}

	[Fact]
	public void AScoreTextRisesByItsHeightThenGoes()
	{
		PlayLevel(0);
		InGameMenu menu = One<InGameMenu>();
		menu.StartCoroutine(menu.setScoreFeedback(new Vector3(700, 100, 0), "100", Color.red, 0, "Direct Hit : +500"));
		Host.Frame();
		ScoreFeedback text = One<ScoreFeedback>();
		Assert.Equal("100", text.GetComponent<tk2dTextMesh>().ShownText);
		Assert.Equal("Direct Hit : +500", text.bonus.ShownText);
		Host.Run(0.5f);
		// From y 100 the text has risen 50 units in half a second; precision 0 compares both
		// values rounded to whole numbers.
		Assert.Equal(150, text.transform.position.y, 0);
		Host.Run(0.4f);
		Assert.True(text == null);
	}

	[Fact]
	public void AWayPointWithASleepTimePutsItsWalkerToSleepThenWakesIt()
	{
		PlayLevel(0);
		Peon walker = All<Peon>().Single(p => p.wayPoints.Length == 2);
		walker.wayPoints[1].Reached(walker);
		float x = walker.transform.position.x;
		// The second waypoint holds a 2 s sleep: at 1.9 s the walker is idle and still, by 2.1 s
		// it walks again, and 0.5 s later it has moved.
		Host.Run(1.9f);
		Assert.Equal(Character.State.IDLE, walker.state);
		Assert.Equal(x, walker.transform.position.x);
		Host.Run(0.2f);
		Assert.Equal(Character.State.WALK, walker.state);
		Host.Run(0.5f);
		Assert.NotEqual(x, walker.transform.position.x);
	}
}
