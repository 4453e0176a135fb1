/*
 * Plays levels through PlayLevel, fires projectiles with Shoot and spawns objects with Spawn. Time
 * advances with Host.Run, Host.Frame or wait commands, after which the tests check character
 * states, scores and positions. Scores are read from the ScoreLabel in the screen dump and from
 * ScoreFeedback texts. Destroyed Unity objects compare equal to null, which is how each removal is
 * checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Bodies, contacts, controllers, triggers, explosions and joints, through the game's own classes.</summary>
public class PhysicsTests : GameTest
{
	/// <summary>
	/// Single throws unless exactly one Peon has an empty wayPoints array, so read this only while
	/// that Peon is still alive.
	/// </summary>
	static Peon Idler { get { return All<Peon>().Single(p => p.wayPoints.Length == 0); } }

	[Fact]
	public void ASkullLaunchedAtAPeonKillsItScoringTheDirectHitAndTheDeathWithFloatingTexts()
	{
		PlayLevel(0);
		// Level 0 starts with two alive people, and killing the idler must drop the count to one.
		Assert.Contains("AliveLabel \"2\"", Do("screen"));
		Peon target = Idler;
		Shoot("Skull", target.transform.position);
		Host.Run(0.7f);
		Assert.Equal(Character.State.DIYING, target.state);
		Assert.Equal("Death", target.anim.CurrentClipName);
		Assert.Equal(CameraManager.State.ZOOM_GAMEFIELD, GameManager.GetCameraManager().state);
		ScoreFeedback text = One<ScoreFeedback>();
		// The kill shows 100 with a 500 direct-hit bonus. Once the body is gone, ScoreLabel totals
		// 600 = 100 + 500.
		Assert.Equal("100", text.GetComponent<tk2dTextMesh>().ShownText);
		Assert.Equal("Direct Hit : +500", text.bonus.ShownText);
		Host.Run(1.5f);
		Assert.True(target == null);
		Assert.Single(All<Peon>());
		string screen = Do("screen");
		Assert.Contains("ScoreLabel \"600\"", screen);
		Assert.Contains("AliveLabel \"1\"", screen);
	}

	[Fact]
	public void TheShotAfterASkullThatOnlyBouncedIsLabelledADirectHit()
	{
		PlayLevel(0);
		// This skull goes to x 400 with 0.5 and meets no one. The following shot must still be
		// labelled a direct hit.
		Shoot("Skull", new Vector3(400, 0, 0), 0.5f);
		Host.Run(1.5f);
		Shoot("Skull", Idler.transform.position);
		Host.Run(0.7f);
		Assert.Equal("Direct Hit : +500", One<ScoreFeedback>().bonus.ShownText);
	}

	[Fact]
	public void TheProjectileThatLoadsAfterTheLastBouncedSkullScoresNoRebound()
	{
		PlayLevel(0);
		// After SkullButton, panier is dragged by 0 -30 twice with 1.5 s waits. A skull then goes
		// wide, and an Eye on the idler must bring the total to exactly 500, with no rebound
		// points.
		Do("click SkullButton", "drag panier 0 -30", "wait 1.5", "drag panier 0 -30", "wait 1.5");
		Shoot("Skull", new Vector3(400, 0, 0), 0.5f);
		Host.Run(1.5f);
		Shoot("Eye", Idler.transform.position);
		Host.Run(0.7f);
		Assert.Contains("ScoreLabel \"500\"", Do("screen"));
	}

	[Fact]
	public void AfterARetryTheSkullThatLoadsByItselfScoresADirectHit()
	{
		PlayLevel(0);
		Do("click SkullButton", "drag panier 0 -30", "wait 1.5", "drag panier 0 -30", "wait 1.5", "drag panier 0 -30", "wait 1.5");
		Shoot("Eye", Idler.transform.position);
		Host.Run(2.2f);
		// PauseButton then RetryButton restarts the level, and Tuto is clicked to go on. Two more
		// drags must leave a Skull loaded without choosing it, and that Skull must earn 600 with
		// the direct-hit label.
		Do("click PauseButton", "click RetryButton", "wait 1.6", "click Tuto", "wait 1.1");
		Do("drag panier 0 -30", "wait 1.5", "drag panier 0 -30", "wait 1.5");
		Assert.Equal(BaseProjectile.Type.Skull, GameManager.GetLanceurManager().CurrentProjectile.GetProjectileType());
		Shoot("Skull", Idler.transform.position);
		Host.Run(0.7f);
		Assert.Contains("ScoreLabel \"600\"", Do("screen"));
		Assert.Equal("Direct Hit : +500", One<ScoreFeedback>().bonus.ShownText);
	}

	[Fact]
	public void ChoosingAnotherProjectileWhileAShotFliesKeepsItsBounces()
	{
		PlayLevel(0);
		Spawn<Peon>("Peon", 500, 32);
		Shoot("Skull", new Vector3(400, 0, 0), 0.5f);
		// EyeButton is clicked while the skull is still in flight, with an extra Peon at x 500.
		// The total must still reach 700.
		Do("wait 0.56", "click EyeButton", "wait 0.5");
		Assert.Contains("ScoreLabel \"700\"", Do("screen"));
	}

	[Fact]
	public void AWalkingZombieThatReachesAPeonBitesItIntoAZombie()
	{
		PlayLevel(0);
		Peon victim = Idler;
		// The zombie is spawned at x 1230 facing left and must be attacking within 0.7 s. After
		// 0.7 s more, the victim must be replaced by a second zombie, and bittenQuantity must
		// count one bite.
		Zombie zombie = Spawn<Zombie>("Zombie", 1230, 32);
		zombie.direction = Character.Direction.LEFT;
		Host.Run(0.7f);
		Assert.Equal(Character.State.ATTACK, zombie.state);
		Assert.Equal(Character.State.APPROACHED, victim.state);
		Host.Run(0.7f);
		Assert.True(victim == null);
		Assert.Equal(2, All<Zombie>().Length);
		Assert.Equal(1, ScoringManager.bittenQuantity);
	}

	[Fact]
	public void APersonWalkingOffAHighLedgeFallsAndDies()
	{
		PlayLevel(1);
		Peon walker = Spawn<Peon>("Peon", 1470, 240);
		walker.state = Character.State.WALK;
		walker.direction = Character.Direction.LEFT;
		// Frames are stepped one by one, at most 100, until the walker leaves WALK. It must be
		// FALLING, then DIYING once it lands at y 32.
		for (int i = 0; i < 100 && walker.state == Character.State.WALK; i++) Host.Frame();
		Assert.Equal(Character.State.FALLING, walker.state);
		Host.Run(0.5f);
		Assert.Equal(Character.State.DIYING, walker.state);
		Assert.Equal(32, walker.transform.position.y, 0);
	}

	[Fact]
	public void ACrateDroppedOnAPersonHurtsIt()
	{
		PlayLevel(0);
		Peon under = Idler;
		// The crate is dropped from y 250 onto the idler. After 0.55 s the person must be dying,
		// and the crate must rest with zero velocity above y 64.
		Rigidbody crate = Spawn<Rigidbody>("Crate", under.transform.position.x, 250);
		Host.Run(0.55f);
		Assert.Equal(Character.State.DIYING, under.state);
		Assert.Equal(Vector3.zero, crate.velocity);
		Assert.True(crate.transform.position.y > 64);
	}

	[Fact]
	public void DynamiteHitHardExplodesAndHitsWhatIsAround()
	{
		PlayLevel(0);
		GameObject dynamite = One<Dynamite>().gameObject;
		// The skull aimed at the dynamite must destroy it and leave an Explosion clone. It must
		// also put the idler in DIYING and add explosion to the dump.
		Shoot("Skull", dynamite.transform.position, 0.5f);
		Host.Run(0.6f);
		Assert.True(dynamite == null);
		Assert.Equal(Character.State.DIYING, Idler.state);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.Contains("explosion", Do("screen"));
	}

	[Fact]
	public void AStomachCloudContaminatesAPersonInsideIt()
	{
		PlayLevel(0);
		Peon target = Idler;
		// The shot lands 60 units left of the target. The person must become the only zombie, with
		// FOG as its infection type.
		Shoot("Stomach", target.transform.position + 60 * Vector3.left);
		Host.Run(0.8f);
		Assert.NotNull(GameObject.Find("ContaminationCloud(Clone)"));
		Assert.True(target == null);
		Assert.Single(All<Zombie>());
		Assert.Equal(Character.InfectionType.FOG, One<Zombie>().infectionType);
	}

	[Fact]
	public void ACageTrapsTheFirstPersonWhoWalksIn()
	{
		PlayLevel(0);
		Peon walker = All<Peon>().Single(p => p.wayPoints.Length == 2);
		// The cage prefab is taken from the level's ThoraxProjo and placed at x 640, where the
		// Peon with two waypoints must be trapped. A second Peon walking left from x 760 must end
		// at x 672 and still be in WALK.
		Object.Instantiate(One<ThoraxProjo>().cagePrefab, new Vector3(640, 0, 0), Quaternion.identity);
		Host.Run(1.5f);
		Assert.Equal(Character.State.TRAPPED, walker.state);
		Assert.Equal(640, walker.transform.position.x, 0);
		Peon second = Spawn<Peon>("Peon", 760, 32);
		second.state = Character.State.WALK;
		second.direction = Character.Direction.LEFT;
		Host.Run(2);
		Assert.Equal(672, second.transform.position.x, 0);
		Assert.Equal(Character.State.WALK, second.state);
	}

	[Fact]
	public void ASkullCuttingAChainLetsTheHungCrateFallWhole()
	{
		PlayLevel(2);
		Transform crate = One<Crate>().transform;
		// The hung crate starts at y 298. A skull aimed at 700,380 must leave the crate intact and
		// resting at y 32 after 3 s.
		Assert.Equal(298, crate.position.y, 0);
		Shoot("Skull", new Vector3(700, 380, 0));
		Host.Run(3);
		Assert.True(crate != null);
		Assert.Equal(32, crate.position.y, 0);
	}

	[Fact]
	public void OverlappingLinksOfACutChainFallWithoutPushingEachOtherApart()
	{
		PlayLevel(2);
		Rope2 chain = Spawn<Rope2>("Rope2", 150, 600);
		// nodeStep is set before the first run. The links are sorted top down and the top hinge is
		// removed, so each following gap must stay 15 to one decimal while the chain falls.
		chain.nodeStep = 15;
		Host.Run(0.1f);
		Transform[] links = All<RopeElement>().Where(e => e.transform.parent == chain.transform).Select(e => e.transform).OrderByDescending(t => t.position.y).ToArray();
		UnityEngine.Object.Destroy(links[0].hingeJoint);
		Host.Run(0.12f);
		Assert.True(links[0].position.y < 590);
		for (int i = 1; i < links.Length; i++) Assert.Equal(15, links[i - 1].position.y - links[i].position.y, 1);
	}

	[Fact]
	public void AZombieAWholeNumberOfStepsFromACrateTurnsThereAndWalksAway()
	{
		PlayLevel(0);
		// The zombie is spawned at x 1236 with no direction set. After one second it must face
		// LEFT and be left of x 1230.
		Zombie zombie = Spawn<Zombie>("Zombie", 1236, 32);
		Host.Run(1);
		Assert.Equal(Character.Direction.LEFT, zombie.direction);
		Assert.True(zombie.transform.position.x < 1230);
	}
}
