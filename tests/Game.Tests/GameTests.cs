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
	static string Counter(string type) { return Player.Find("Projectiles/" + type + "Button").transform.Find("CounterMesh").GetComponent<tk2dTextMesh>().ShownText; }
	static List<GameObject> TrailOf(LanceurManager launcher) { return (List<GameObject>)typeof(Trail).GetField("trail", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(launcher.Trail); }

	static void Settle()
	{
		for (int i = 0; i < 300 && Launcher.CurrentState >= LanceurManager.State.LAUNCHING && Launcher.CurrentState <= LanceurManager.State.LAUNCHED; i++) Host.Frame();
	}

	[Fact]
	public void PullingThePouchAimsAndReleasingLaunchesAShotTheCameraFollowsThenTheNextProjectileLoads()
	{
		PlayLevel(0);
		Vector3 pouch = Launcher.Panier.InitialPositionOfPanier;
		Transform elastic = GameObject.Find("elastique").transform;
		Host.SetMouse(OnScreen(pouch), true);
		Host.Frame();
		Host.SetMouse(OnScreen(pouch + new Vector3(-80, -40, 0)), true);
		Host.Run(0.1f);
		Assert.Equal(LanceurManager.State.PREPARE_LAUNCH, Launcher.CurrentState);
		Assert.True(elastic.GetComponent<tk2dSprite>().scale.x > 4);
		Assert.True(One<LineRenderer>().points.Count > 5);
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
		Assert.IsType<StomachProjo>(Launcher.CurrentProjectile);
		Do("drag panier -80 -40", "wait 0.2");
		List<GameObject> trail = TrailOf(Launcher);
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
		Assert.EndsWith("sounds: skullSelect", Do("screen"));
		Host.Frame();
		Assert.Equal(Launcher.Panier.InitialPositionOfPanier, Launcher.CurrentProjectile.transform.position);
		Assert.Equal(-10000, Player.Find("Projectiles/ThoraxButton").transform.position.x);
	}

	[Fact]
	public void ALandedEyeHypnotizesThoseInRangeUntilItExpires()
	{
		PlayLevel(0);
		Peon idler = All<Peon>().Single(p => p.wayPoints.Length == 0);
		Shoot("Eye", idler.transform.position, 0.45f);
		Settle();
		Host.Run(0.1f);
		Assert.NotNull(GameObject.Find("EyeArea(Clone)"));
		Assert.Equal(Character.State.HYPNOTIZED, idler.state);
		Assert.Equal(Character.Direction.LEFT, idler.direction);
		Host.Run(6);
		Assert.Null(GameObject.Find("EyeArea(Clone)"));
		Assert.Equal(Character.State.IDLE, idler.state);
	}

	[Fact]
	public void ALandedScarecrowFrightensThoseInRange()
	{
		PlayLevel(1);
		Lady lady = One<Lady>();
		Shoot("Scarecrow", lady.transform.position, 0.45f);
		Settle();
		Host.Run(0.1f);
		Assert.NotNull(GameObject.Find("ScarecrowArea(Clone)"));
		Assert.Equal(Character.State.AFRAID, lady.state);
		Assert.Equal(Character.Direction.RIGHT, lady.direction);
	}

	[Fact]
	public void AThoraxLaysACageThatTrapsAPerson()
	{
		PlayLevel(1);
		Lady lady = One<Lady>();
		Shoot("Thorax", lady.transform.position, 0.45f);
		Settle();
		Host.Run(0.1f);
		Cage cage = One<Cage>();
		Assert.Equal(0, cage.collider.bounds.min.y, 0);
		Host.Run(6);
		Assert.Equal(Character.State.TRAPPED, lady.state);
		Assert.Equal(cage.transform.position.x, lady.transform.position.x, 0);
	}

	[Fact]
	public void AVertebraRaisesASpineThatZombiesTurnBackFrom()
	{
		PlayLevel(1);
		Shoot("Vertebra", new Vector3(650, 20, 0));
		Settle();
		Host.Run(0.1f);
		Spine spine = One<Spine>();
		Assert.NotNull(spine);
		Zombie zombie = Spawn<Zombie>("Zombie", spine.transform.position.x - 100, 32);
		Host.Run(2);
		Assert.Equal(Character.Direction.LEFT, zombie.direction);
		Assert.True(zombie.transform.position.x < spine.transform.position.x - 100);
	}

	[Fact]
	public void TownspeoplePatrolBetweenWaypointsSleepingAtOneThatSaysSoAndPlayIdleClips()
	{
		PlayLevel(0);
		Peon walker = All<Peon>().Single(p => p.wayPoints.Length == 2), idler = All<Peon>().Single(p => p != walker);
		var clips = new HashSet<string>();
		float left = 1000;
		for (int i = 0; i < 600 && walker.state != Character.State.IDLE; i++)
		{
			Host.Frame();
			left = Mathf.Min(left, walker.transform.position.x);
			clips.Add(idler.anim.CurrentClipName);
		}
		Assert.InRange(left, 550, 560);
		Assert.InRange(walker.transform.position.x, 860, 865);
		Host.Run(1.5f);
		Assert.Equal(Character.State.IDLE, walker.state);
		Host.Run(0.6f);
		Assert.Equal(Character.State.WALK, walker.state);
		Assert.Equal(Character.Direction.LEFT, walker.direction);
		Assert.True(clips.Overlaps(new[] { "Blink", "Wait01", "Wait02" }));
	}

	[Fact]
	public void APersonFallingIntoWaterDrownsAndAZombieDissolves()
	{
		PlayLevel(2);
		Peon peon = Spawn<Peon>("Peon", 1760, 150);
		Zombie zombie = Spawn<Zombie>("Zombie", 1840, 150);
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
}
