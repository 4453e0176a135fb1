/*
 * Plays the game's features in the Prototype scene, one fact per behaviour: aiming and launching,
 * choosing projectiles, each projectile's effect, townspeople and their reactions, crates, the
 * draw bridge and zombie door, winning, losing, pausing, menus, the camera and sound. Shots go
 * through Shoot, which works out the pouch pull for a target, and Land, which also waits for the
 * launcher to settle. Time moves only through Host.Run, Host.Frame and the wait command, so each
 * assert reads the state at a known time after its action.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The game jobs, played through the example's Prototype scene.</summary>
public class GameTests : GameTest
{
	static Vector3 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
	static LanceurManager Launcher { get { return GameManager.GetLanceurManager(); } }
	/// <summary>
	/// For example, Counter("Eye") reads the committed text of Projectiles/EyeButton/CounterMesh.
	/// </summary>
	static string Counter(string type) { return Player.Find("Projectiles/" + type + "Button").transform.Find("CounterMesh").GetComponent<tk2dTextMesh>().ShownText; }
	/// <summary>
	/// Reads Trail's private trail list by reflection, so renaming that field breaks this helper.
	/// </summary>
	static List<GameObject> TrailOf(LanceurManager launcher) { return (List<GameObject>)typeof(Trail).GetField("trail", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(launcher.Trail); }

	static void Settle()
	{
		// Steps frames while the launcher's state lies between LAUNCHING and LAUNCHED in the
		// enum's order, at most 300 frames, so a shot that never settles can't hang the fact.
		for (int i = 0; i < 300 && Launcher.CurrentState >= LanceurManager.State.LAUNCHING && Launcher.CurrentState <= LanceurManager.State.LAUNCHED; i++) Host.Frame();
	}

	/// <summary>Shoots, waits until the shot has settled, then one step more for what it leaves behind.</summary>
	static void Land(string type, Vector3 target, float flightTime = 0.6f)
	{
		Shoot(type, target, flightTime);
		Settle();
		Host.Run(0.1f);
	}

	[Fact]
	public void PullingThePouchAimsAndReleasingLaunchesAShotTheCameraFollowsThenTheNextProjectileLoads()
	{
		PlayLevel(0);
		Vector3 pouch = Launcher.Panier.InitialPositionOfPanier;
		Transform elastic = GameObject.Find("elastique").transform;
		// The press starts on the pouch and is held for one frame before the pull, so the launcher
		// sees the grab first.
		Host.SetMouse(OnScreen(pouch), true);
		Host.Frame();
		// Pulled 80 left and 40 down while held; after 0.1 s the launcher is preparing, the
		// elastic is stretched and the aim line has points.
		Host.SetMouse(OnScreen(pouch + new Vector3(-80, -40, 0)), true);
		Host.Run(0.1f);
		Assert.Equal(LanceurManager.State.PREPARE_LAUNCH, Launcher.CurrentState);
		Assert.True(elastic.GetComponent<tk2dSprite>().scale.x > 4);
		Assert.True(One<LineRenderer>().points.Count > 5);
		// Releasing at the pulled point launches; 0.3 s later the camera follows the shot past x
		// 600 and the aim line is cleared.
		Host.SetMouse(OnScreen(pouch + new Vector3(-80, -40, 0)), false);
		Host.Run(0.3f);
		Assert.Equal(LanceurManager.State.LAUNCHED, Launcher.CurrentState);
		Assert.Equal(CameraManager.State.FOLLOW_PROJECTILE, GameManager.GetCameraManager().state);
		Assert.True(Camera.main.transform.position.x > 600);
		Assert.True(TrailOf(Launcher).Count > 3);
		Assert.Equal("0", Counter("Eye"));
		Assert.Empty(One<LineRenderer>().points);
		Settle();
		Assert.Equal(LanceurManager.State.WAIT, Launcher.CurrentState);
		// Once the shot settles the launcher waits again with the stomach loaded.
		Assert.IsType<StomachProjo>(Launcher.CurrentProjectile);
		Do("drag panier -80 -40", "wait 0.2");
		List<GameObject> trail = TrailOf(Launcher);
		// Every piece of the second shot's trail exists and the first lies within 90 units left of
		// the pouch, so the trail belongs to the new shot.
		Assert.All(trail, piece => Assert.True(piece != null));
		Assert.InRange(trail[0].transform.position.x, pouch.x - 90, pouch.x);
	}

	[Fact]
	public void AProjectileIsChosenFromThePanel()
	{
		PlayLevel(0);
		Do("screen", "click SkullButton");
		Assert.IsType<SkullProjo>(Launcher.CurrentProjectile);
		Assert.Equal(LanceurManager.State.WAIT, Launcher.CurrentState);
		// The screen dump ends with the sounds played, here the skull selection sound.
		Assert.EndsWith("sounds: skullSelect", Do("screen"));
		Host.Frame();
		Assert.Equal(Launcher.Panier.InitialPositionOfPanier, Launcher.CurrentProjectile.transform.position);
		// The Thorax button still exists for Find but is expected to sit far off screen at x
		// -10000.
		Assert.Equal(-10000, Player.Find("Projectiles/ThoraxButton").transform.position.x);
	}

	[Fact]
	public void WhenOnlyTheBrainIsLeftItLoads()
	{
		PlayLevel(2);
		// Each straight 30-unit pull down fires a weak shot; after five of them the brain slot's
		// fireball is expected to load.
		for (int shot = 0; shot < 5; shot++) Do("drag panier 0 -30", "wait 1.5");
		Assert.IsType<FireBallProjo>(Launcher.CurrentProjectile);
		Assert.Equal(LanceurManager.State.WAIT, Launcher.CurrentState);
	}

	[Fact]
	public void ALandedEyeHypnotizesThoseInRangeUntilItExpires()
	{
		PlayLevel(0);
		Peon walker = All<Peon>().Single(p => p.wayPoints.Length == 2);
		// The target lies 27 units from the walker, on the side given by its Direction value, with
		// a short 0.45 s flight.
		Land("Eye", walker.transform.position + 27 * (int)walker.direction * Vector3.right, 0.45f);
		Transform eye = GameObject.Find("EyeLanded(Clone)").transform, area = GameObject.Find("EyeArea(Clone)").transform;
		Assert.Equal(Character.State.HYPNOTIZED, walker.state);
		// The hypnotized walker faces the eye: it faces left exactly when the eye lies to its
		// left.
		Assert.Equal(eye.position.x < walker.transform.position.x, walker.direction == Character.Direction.LEFT);
		Quaternion turned = area.rotation;
		Host.Run(1);
		Assert.NotEqual(turned.z, area.rotation.z);
		// Six seconds after landing the eye's area is gone and the walker is idle again.
		Host.Run(5);
		Assert.True(area == null);
		Assert.Equal(Character.State.IDLE, walker.state);
	}

	[Fact]
	public void ALandedScarecrowFrightensThoseInRange()
	{
		PlayLevel(1);
		Lady lady = One<Lady>();
		Land("Scarecrow", lady.transform.position, 0.45f);
		Assert.NotNull(GameObject.Find("ScarecrowArea(Clone)"));
		Assert.Equal(Character.State.AFRAID, lady.state);
		Assert.Equal(Character.Direction.RIGHT, lady.direction);
	}

	[Fact]
	public void AThoraxLaysACageThatTrapsAPerson()
	{
		PlayLevel(1);
		Lady lady = One<Lady>();
		Land("Thorax", lady.transform.position, 0.45f);
		Cage cage = One<Cage>();
		// The cage's bottom rests at ground level, y 0; within 6 s the lady is trapped at the
		// cage's x.
		Assert.Equal(0, cage.collider.bounds.min.y, 0);
		Host.Run(6);
		Assert.Equal(Character.State.TRAPPED, lady.state);
		Assert.Equal(cage.transform.position.x, lady.transform.position.x, 0);
	}

	[Fact]
	public void AVertebraRaisesASpineThatZombiesTurnBackFrom()
	{
		PlayLevel(1);
		Land("Vertebra", new Vector3(650, 20, 0));
		Spine spine = One<Spine>();
		Assert.NotNull(spine);
		Zombie zombie = Spawn<Zombie>("Zombie", spine.transform.position.x - 100, 32);
		Host.Run(2);
		Assert.Equal(Character.Direction.LEFT, zombie.direction);
		// The zombie placed 100 units left of the spine is expected to face left and to have
		// passed its starting point.
		Assert.True(zombie.transform.position.x < spine.transform.position.x - 100);
	}

	[Fact]
	public void TownspeoplePatrolBetweenWaypointsSleepingAtOneThatSaysSoAndPlayIdleClips()
	{
		PlayLevel(0);
		Peon walker = All<Peon>().Single(p => p.wayPoints.Length == 2), idler = All<Peon>().Single(p => p != walker);
		var clips = new HashSet<string>();
		float left = 1000;
		// Steps up to 600 frames until the walker first stops, recording its leftmost x and every
		// clip the idler plays meanwhile.
		for (int i = 0; i < 600 && walker.state != Character.State.IDLE; i++)
		{
			Host.Frame();
			left = Mathf.Min(left, walker.transform.position.x);
			clips.Add(idler.anim.CurrentClipName);
		}
		// The waypoints are at x 560 and 860: the walker turns just short of the first and stops
		// just past the second, whose 2 s sleep keeps it idle at 1.5 s and walking left by 2.1 s.
		Assert.InRange(left, 550, 560);
		Assert.InRange(walker.transform.position.x, 860, 865);
		Host.Run(1.5f);
		Assert.Equal(Character.State.IDLE, walker.state);
		Host.Run(0.6f);
		Assert.Equal(Character.State.WALK, walker.state);
		Assert.Equal(Character.Direction.LEFT, walker.direction);
		// Overlaps needs only one of the three idle clips to have been seen.
		Assert.True(clips.Overlaps(new[] { "Blink", "Wait01", "Wait02" }));
	}

	[Fact]
	public void AScarecrowOnTheLevel2PlatformFrightensItsPeonOffToFallAndDie()
	{
		PlayLevel(1);
		// The peon standing on the platform is the only one above y 200.
		Peon peon = All<Peon>().Single(p => p.transform.position.y > 200);
		// A long 0.85 s flight lands the scarecrow on the platform; the peon is expected to fall
		// within 200 frames and to be dying 0.5 s later.
		Shoot("Scarecrow", new Vector3(1510, 228, 0), 0.85f);
		for (int i = 0; i < 200 && peon.state != Character.State.FALLING; i++) Host.Frame();
		Assert.Equal(Character.State.FALLING, peon.state);
		Host.Run(0.5f);
		Assert.Equal(Character.State.DIYING, peon.state);
	}

	[Fact]
	public void APersonFallingIntoWaterDrownsAndAZombieDissolves()
	{
		PlayLevel(2);
		Peon peon = Spawn<Peon>("Peon", 740, 100);
		Zombie zombie = Spawn<Zombie>("Zombie", 800, 100);
		// Both spawn above water at y 100; by 0.4 s both drown with their own clips, and by 1.5 s
		// both are destroyed.
		Host.Run(0.4f);
		Assert.Equal(Character.State.DROWNING, peon.state);
		Assert.Equal("Drowning", peon.anim.CurrentClipName);
		Assert.Equal(Character.State.DROWNING, zombie.state);
		Assert.Equal("Dissolve", zombie.anim.CurrentClipName);
		Host.Run(1.1f);
		Assert.True(peon == null);
		Assert.True(zombie == null);
		Assert.Contains("deathDrowningPeon", Do("screen"));
	}

	[Fact]
	public void ASkullCutsARopeWhatHungFallsAndALampLeavesAnOilPatch()
	{
		PlayLevel(1);
		GameObject lamp = One<LampOil>().gameObject;
		Shoot("Skull", new Vector3(900, 300, 0), 0.5f);
		// By 0.6 s the rope is replaced by one CutRope; 2.5 s later those pieces are gone, the
		// lamp is destroyed and its oil lies near x 900 with its top at ground level.
		Host.Run(0.6f);
		Assert.Null(GameObject.Find("Rope"));
		Assert.Single(All<CutRope>());
		Host.Run(2.5f);
		Assert.Empty(All<CutRope>());
		Assert.True(lamp == null);
		OilZone oil = One<OilZone>();
		Assert.InRange(oil.transform.position.x, 890, 910);
		Assert.Equal(0, oil.collider.bounds.max.y, 0);
	}

	[Fact]
	public void AFireballSetsOilAlightAndTheFireSpreadsToBurnablesAndBurnsPeople()
	{
		PlayLevel(1);
		Lady lady = One<Lady>();
		GameObject oilPrefab = One<LampOil>().oilZonePrefab;
		// Two patches from the lamp's own oil prefab, 120 units apart, so the fire must spread
		// from the first to the second.
		OilZone first = ((GameObject)Object.Instantiate(oilPrefab, new Vector3(760, 0, 0), Quaternion.identity)).GetComponent<OilZone>();
		OilZone second = ((GameObject)Object.Instantiate(oilPrefab, new Vector3(880, 0, 0), Quaternion.identity)).GetComponent<OilZone>();
		Do("click BrainButton");
		Assert.IsType<FireBallProjo>(Launcher.CurrentProjectile);
		Shoot("Brain", new Vector3(760, 16, 0), 0.8f);
		// By 1.3 s both patches burn; 4 s later the lady and the first patch are destroyed and no
		// burning character is left.
		Host.Run(1.3f);
		Assert.True(first.IsBurning);
		Assert.True(second.IsBurning);
		Host.Run(4);
		Assert.True(lady == null);
		Assert.True(first == null);
		Assert.Null(GameObject.Find("FireCharacter(Clone)"));
	}

	[Fact]
	public void TheBrainSlotsMineLayingProjectileLaysAMineThatInfectsWhoWalksIn()
	{
		PlayLevel(1);
		GameObject slot = One<FireBallProjo>().gameObject;
		// DestroyImmediate removes the fireball at once, so the slot holds only the mine-laying
		// projectile when the button is clicked.
		Object.DestroyImmediate(slot.GetComponent<FireBallProjo>());
		slot.AddComponent<BrainProjo>().minePrefab = One<ObjectInstantier>().prefabList.Find(p => p.name == "Mine");
		Do("click BrainButton");
		Land("Brain", new Vector3(780, 16, 0), 0.8f);
		Assert.NotNull(One<Mine>());
		Host.Run(5);
		Assert.Null(One<Lady>());
		// Within 5 s the lady has walked into the mine and turned into a zombie infected by fog.
		Assert.Equal(Character.InfectionType.FOG, One<ZombieLady>().infectionType);
	}

	[Fact]
	public void ZombiesTurnAtCratesAndRelief()
	{
		PlayLevel(0);
		// Two zombies on either side of obstacles, the second turned left; each is expected to
		// have turned around within 1.5 s.
		Zombie right = Spawn<Zombie>("Zombie", 1230, 32), left = Spawn<Zombie>("Zombie", 1650, 32);
		left.direction = Character.Direction.LEFT;
		Host.Run(1.5f);
		Assert.Equal(Character.Direction.LEFT, right.direction);
		Assert.Equal(Character.Direction.RIGHT, left.direction);
	}

	[Fact]
	public void ABittenLadyBecomesAZombieHerSheriffSparesAndSheBitesHim()
	{
		PlayLevel(1);
		Lady lady = One<Lady>();
		Sheriff sheriff = One<Sheriff>();
		// Waits up to 500 frames for the lady to walk right past x 720, then spawns a zombie 40
		// units behind her.
		for (int i = 0; i < 500 && !(lady.direction == Character.Direction.RIGHT && lady.transform.position.x > 720); i++) Host.Frame();
		Spawn<Zombie>("Zombie", lady.transform.position.x - 40, 32);
		Host.Run(1.5f);
		ZombieLady zombieLady = One<ZombieLady>();
		// The bitten lady keeps her sheriff link both ways; 4 s later he is bitten, becomes a
		// zombie with a heart affinity, and she is still there.
		Assert.Same(sheriff, zombieLady.belovedSheriff);
		Assert.Same(zombieLady, sheriff.belovedZombie);
		Host.Run(4);
		Assert.True(sheriff == null);
		Assert.Equal(CharacterAffinity.Heart, One<ZombieSheriff>().affinity);
		Assert.NotNull(zombieLady);
	}

	[Fact]
	public void TheSheriffShootsZombiesAndShotsInRange()
	{
		PlayLevel(1);
		Zombie zombie = Spawn<Zombie>("Zombie", 1100, 32);
		Do("screen");
		Host.Run(0.1f);
		// A zombie at x 1100 is within the sheriff's range: within 0.1 s it is dying, he attacks,
		// and the gun sound is listed.
		Assert.Equal(Character.State.DIYING, zombie.state);
		Assert.Equal(Character.State.ATTACK, One<Sheriff>().state);
		Assert.Contains("sheriffGun", Do("screen"));
		Host.Run(1);
		Assert.True(zombie == null);
		Shoot("Skull", new Vector3(1000, 100, 0), 0.6f);
		Host.Run(1);
		Assert.Equal(LanceurManager.State.WAIT, Launcher.CurrentState);
		// The skull aimed into his range doesn't settle on its own: after 1 s the launcher waits
		// again while the sheriff is still attacking.
		Assert.Equal(Character.State.ATTACK, One<Sheriff>().state);
	}

	[Fact]
	public void AWalkingSheriffOrPriestWalksOnOnceHisAttackEnds()
	{
		PlayLevel(1);
		foreach (Ennemy walker in new Ennemy[] { One<Sheriff>(), One<Priest>() })
		{
			float x = walker.transform.position.x;
			// Two waypoints ahead of the walker make him walk before the zombie appears 40 units
			// in front.
			walker.wayPoints = new[] { Spawn<WayPoint>("WayPoint", x + 100, 0), Spawn<WayPoint>("WayPoint", x + 50, 0) };
			Host.Frame();
			Spawn<Zombie>("Zombie", x + 40, 32);
			for (int i = 0; i < 100 && walker.state != Character.State.ATTACK; i++) Host.Frame();
			for (int i = 0; i < 100 && walker.state == Character.State.ATTACK; i++) Host.Frame();
			// Waits up to 100 frames for the attack to start and up to 100 more for it to end; he
			// must then be walking.
			Assert.Equal(Character.State.WALK, walker.state);
		}
	}

	[Fact]
	public void ThePriestTurnsZombiesBackIntoPeople()
	{
		PlayLevel(1);
		Zombie zombie = Spawn<Zombie>("Zombie", 1370, 32);
		zombie.direction = Character.Direction.LEFT;
		Host.Run(0.4f);
		Assert.Equal(Character.State.ATTACK, One<Priest>().state);
		Host.Run(0.7f);
		// By 1.1 s the zombie is gone and exactly one peon marked as revived stands in its place.
		Assert.True(zombie == null);
		Peon revived = All<Peon>().Single(p => p.isRevived);
		Assert.True(revived.isRevived);
		Assert.Equal(Character.State.REVIVED, revived.state);
	}

	[Fact]
	public void TheBlacksmithHammersZombiesHeFacesAndIsBittenFromBehind()
	{
		PlayLevel(2);
		Blacksmith smith = One<Blacksmith>();
		Zombie front = Spawn<Zombie>("Zombie", 850, 32);
		Host.Run(0.3f);
		Assert.Equal(Character.State.ATTACK, smith.state);
		Host.Run(0.6f);
		Assert.Equal(Character.State.DIYING, front.state);
		// The second zombie comes from behind the blacksmith, facing left, and within 1.5 s he is
		// destroyed.
		Zombie back = Spawn<Zombie>("Zombie", 980, 32);
		back.direction = Character.Direction.LEFT;
		Host.Run(1.5f);
		Assert.True(smith == null);
	}

	[Fact]
	public void CratesBreakUnderHitsAndExplodeWhenHitHardPushingAndHittingWhatIsAround()
	{
		PlayLevel(0);
		Crate crate = One<Crate>();
		crate.hit(3, null, false);
		// The first hit of 3 leaves the crate damaged, shown by its sprite; the second breaks it,
		// seen after one more frame.
		Assert.Equal("pattern_caisse_abime", crate.GetComponent<tk2dSprite>().ShownName);
		crate.hit(3, null, false);
		Host.Frame();
		Assert.True(crate == null);
		crate = Spawn<Crate>("Crate", 1080, 32);
		Shoot("Skull", crate.transform.position, 0.45f);
		Host.Run(0.6f);
		Assert.True(crate == null);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.Equal(Character.State.DIYING, All<Peon>().Single(p => p.wayPoints.Length == 0).state);
		// A crate hit by a skull explodes: the idle peon nearby is dying and the skull is thrown
		// back left faster than 500 units per second.
		Assert.True(One<SkullProjo>().rigidbody.velocity.x < -500);
	}

	[Fact]
	public void TheDrawBridgeOpensOnAClickAndItsPieceFallsWhenASkullHitsIt()
	{
		PlayLevel(2);
		Rigidbody bridge = GameObject.Find("DrawBridge").transform.Find("bridge").rigidbody;
		Assert.Equal(new Vector3(2, 1, 1), bridge.transform.localScale);
		// Clicking opens the bridge, which is no longer kinematic; the skull then knocks its piece
		// down to rest at y 16.
		Do("click DrawBridge");
		Assert.False(bridge.isKinematic);
		Transform piece = GameObject.Find("DrawBridge").transform.Find("Piece");
		Shoot("Skull", piece.position, 0.9f);
		Host.Run(1.5f);
		Assert.False(piece.rigidbody.isKinematic);
		Assert.Equal(16, piece.position.y, 0);
	}

	[Fact]
	public void AZombieDoorHoldsZombiesUntilItIsClicked()
	{
		PlayLevel(2);
		Zombie zombie = Spawn<Zombie>("Zombie", 990, 32);
		Host.Run(0.8f);
		Assert.Equal(Character.State.STUCK, zombie.state);
		float x = zombie.transform.position.x;
		// While stuck the zombie keeps its x; once the door is clicked away it walks more than 20
		// units in 0.5 s.
		Do("click ZombieDoor", "wait 0.5");
		Assert.Null(GameObject.Find("ZombieDoor"));
		Assert.Equal(Character.State.WALK, zombie.state);
		Assert.True(zombie.transform.position.x > x + 20);
	}

	[Fact]
	public void AWonLevelAddsTheAmmunitionLeftSavesTheScoreAndStarsAndUnlocksTheNextLevelAndItsPack()
	{
		PlayLevel(1);
		Do("key N", "wait 6");
		// The N key wins the level; seven projectiles left at 400 each give 7 × 400 = 2800, worth
		// two stars.
		Assert.Equal(7 * 400, ScoringManager.currentScore);
		Assert.Equal(2, Game.playerData.levelStars[1]);
		// The file itself is read, so the score, the next level's unlock and pack 1's unlock have
		// reached disk.
		string[] saved = System.IO.File.ReadAllLines(prefs);
		Assert.Contains("Level1Score1=2800", saved);
		Assert.Contains("Level2Locked=0", saved);
		Assert.Contains("Pack1Locked=0", saved);
		string screen = Do("screen");
		Assert.Contains("ContinueButton", screen);
		Assert.Contains("LevelName \"LEVEL 2\"", screen);
		Assert.Contains("Score \"2800\"", screen);
		Assert.Contains("BestScore \"2800\"", screen);
		Assert.Contains("Star1 [Etoile_on]", screen);
		Assert.Contains("Star0 [Etoile_off]", screen);
		Assert.Contains("victory", screen);
	}

	[Fact]
	public void EachScoreGoalMetLightsAStarWhateverTheGoalsOrder()
	{
		PlayLevel(1);
		One<LevelData>().scoreGoal0 = 1500;
		// With 2800 points the first goal of 1500 is met and the last of 4000 is not; two stars
		// are still expected with the goals out of order.
		One<LevelData>().scoreGoal2 = 4000;
		Do("key N", "wait 6");
		Assert.Equal(2, Game.playerData.levelStars[1]);
	}

	[Fact]
	public void TheLastLevelWonShowsTheEndingAndGoesToTheCredits()
	{
		PlayLevel(2);
		Do("key N", "wait 5.5");
		Assert.Contains("EndText \"Mankind is an old story...\"", Do("screen"));
		// After 5.5 s the ending text shows; 5 s more lead back to the menu scene, where the
		// credits exist.
		Do("wait 5");
		Assert.Equal("MenuScene", Host.CurrentScene);
		Assert.NotNull(Player.Find("Credits"));
	}

	[Fact]
	public void OutOfAmmunitionACountdownEndsInTheDefeatMenuWithoutContinue()
	{
		PlayLevel(0);
		for (int shot = 0; shot < 5; shot++) Do("drag panier 0 -30", "wait 1.5");
		// Five weak shots use up level 0's ammunition; a countdown shows 9 after 1 s, and after
		// 10.5 s in all the defeat menu appears.
		Assert.Equal(0, One<LevelInstance>().GetTotalProjectileCount());
		Assert.Contains("CountdownLabel \"9\"", Do("wait 1", "screen"));
		Do("wait 9.5");
		string screen = Do("screen");
		Assert.Contains("FinishedMenu", screen);
		Assert.DoesNotContain("ContinueButton", screen);
		Assert.DoesNotContain("CountdownLabel", screen);
		Assert.Contains("failure", screen);
		// On a defeat every townsperson is left in the victory state.
		Assert.All(All<Peon>(), p => Assert.Equal(Character.State.VICTORY, p.state));
	}

	[Fact]
	public void ARetryInTheCountdownsLastSecondOrTheVictorysTallyIsNotLost()
	{
		PlayLevel(0);
		for (int shot = 0; shot < 5; shot++) Do("drag panier 0 -30", "wait 1.5");
		// At 9.5 s after the last shot the countdown reads 1; the retry must stop it from ending
		// the rebuilt level.
		Assert.Contains("CountdownLabel \"1\"", Do("wait 8.5", "screen"));
		Do("click PauseButton", "click RetryButton", "wait 2");
		Assert.DoesNotContain("FinishedMenu", Do("screen"));
		// A won level's tally is cut short by a retry 0.7 s after the win; 4 s later no menu
		// appears and the score is back to 0.
		Do("click Tuto", "wait 1.1", "key N", "wait 0.7", "click PauseButton", "click RetryButton", "wait 4");
		string screen = Do("screen");
		Assert.DoesNotContain("FinishedMenu", screen);
		Assert.Contains("ScoreLabel \"0\"", screen);
	}

	[Fact]
	public void PauseStopsTimeResumeGoesOnAndRetryRebuildsTheLevel()
	{
		PlayLevel(0);
		Shoot("Skull", All<Peon>().Single(p => p.wayPoints.Length == 0).transform.position);
		Host.Run(1.5f);
		Do("click PauseButton");
		Assert.Equal(0, Time.timeScale);
		Assert.NotNull(Player.Find("ResumeButton"));
		Assert.Null(Player.Find("PauseButton"));
		Do("click ResumeButton");
		Assert.Equal(1, Time.timeScale);
		Assert.NotNull(Player.Find("PauseButton"));
		Do("click PauseButton", "click RetryButton", "wait 1");
		// The retry rebuilt level 0: both peons, the three skulls and a zero score are back and
		// the pause menu is gone.
		Assert.Equal(2, All<Peon>().Length);
		Assert.Equal(3, One<LevelData>().projectileSkullCount);
		Assert.Equal(0, ScoringManager.currentScore);
		Assert.Null(Player.Find("PauseMenu"));
	}

	[Fact]
	public void TheGamePausesWhileAShotFlies()
	{
		PlayLevel(0);
		Shoot("Skull", new Vector3(1150, 32, 0));
		Do("wait 0.2", "click PauseButton");
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void RetryBringsTheTutorialBack()
	{
		PlayLevel(0);
		var errors = new List<string>();
		// The base constructor discards log lines; here only lines starting with ERROR are kept,
		// and none may appear while the level restarts.
		Host.Log = line => { if (line.StartsWith("ERROR")) errors.Add(line); };
		Do("click PauseButton", "click RetryButton", "wait 1.6");
		Assert.Contains("TutoSprite [TutoSkull]", Do("screen"));
		Assert.Empty(errors);
	}

	[Fact]
	public void QuitGoesBackToThePackMapAndContinueToItsNextLevel()
	{
		Do("click PlayButton", "click Pack1", "wait 2", "click Point1", "wait 2", "click PlayButton", "wait 2", "click PauseButton", "click QuitButton", "wait 0.1");
		Assert.Equal("MenuScene", Host.CurrentScene);
		// Quitting returns to the menu with its camera at size 230 and pack 1's map showing the
		// first level's point.
		Assert.Equal(230, Camera.main.orthographicSize);
		Assert.NotNull(Player.Find("Pack1/Point1"));
		// Winning level 1 and continuing moves the game to index 1, whose point opens the LEVEL 2
		// screen.
		Do("click Point1", "wait 2", "click PlayButton", "wait 2", "key N", "wait 5", "click ContinueButton", "wait 0.1");
		Assert.Equal(1, Game.currentLevelIndex);
		Assert.NotNull(Player.Find("Pack1/Point2"));
		Do("click Point2", "wait 2");
		Assert.Contains("LEVEL 2", Do("screen"));
	}

	[Fact]
	public void TheCameraScrollsOnADragWithParallaxStaysInTheLevelAndZoomsWithTheWheel()
	{
		PlayLevel(0);
		Transform cam = Camera.main.transform;
		Do("drag BackgroundHouses -300 0", "wait 1");
		Assert.True(cam.position.x > 700);
		// The far layer moves against the camera at 0.05 of its x, for example -40 at x 800.
		Assert.Equal(-cam.position.x * 0.05f, GameObject.Find("ParallaxLayerFar").transform.localPosition.x, 1);
		Do("drag BackgroundHouses -1500 0", "wait 2");
		// A long drag stops the camera 512 short of the level limit at x 2048, with the view's
		// bottom at y -52.
		Assert.Equal(2048 - 512, cam.position.x, 0);
		Assert.Equal(-52, Camera.main.ViewportToWorldPoint(Vector3.zero).y, 0);
		Do("drag ZoomWheel -60 -60", "wait 0.5");
		Assert.True(Camera.main.orthographicSize < 384);
	}

	[Fact]
	public void TranslateAfterMoveToPansByTheDistanceOnly()
	{
		PlayLevel(0);
		CameraManager camera = GameManager.GetCameraManager();
		camera.MoveTo(900);
		Host.Run(6);
		float x = camera.transform.position.x;
		camera.Translate(100);
		Host.Run(6);
		// After MoveTo has finished, Translate(100) moves the camera by 100 units from where it
		// stands.
		Assert.Equal(x + 100, camera.transform.position.x, 0);
	}

	[Fact]
	public void WithSoundSwitchedOffNothingIsHeard()
	{
		// A prefs file holding only SoundEnabled=0 restarts the player with sound off, so the
		// screen lists no sounds after a shot.
		System.IO.File.WriteAllLines(prefs, new[] { "SoundEnabled=0" });
		Player.Start(prefs);
		PlayLevel(0);
		Do("screen", "click SkullButton");
		Shoot("Skull", All<Peon>().Single(p => p.wayPoints.Length == 0).transform.position);
		Host.Run(1);
		Assert.EndsWith("sounds: -", Do("screen"));
	}
}
