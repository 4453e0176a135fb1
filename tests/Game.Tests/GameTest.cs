using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes through its own command runner, with a fresh prefs file per test.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();

	protected GameTest()
	{
		Host.Log = _ => { };
		Player.Start(prefs);
	}

	public void Dispose() { File.Delete(prefs); }

	protected static string Do(params string[] commands)
	{
		string shown = "";
		foreach (string command in commands)
		{
			shown = Player.Do(command);
			Assert.False(shown.StartsWith("nothing") || shown.StartsWith("unknown"), shown);
		}
		return shown;
	}

	protected static GameInstance Game { get { return GameInstance.GetInstance(); } }
	protected static T One<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	protected static T[] All<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	/// <summary>A copy of one of the level prefabs the scene's ObjectInstantier holds.</summary>
	protected static T Spawn<T>(string prefab, float x, float y) where T : Component
	{
		return One<ObjectInstantier>().Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<T>();
	}

	/// <summary>Loads a level (0 to 2) from the menu's game instance, waits out the start pause and the tutorial.</summary>
	protected static void PlayLevel(int index)
	{
		Game.currentLevelIndex = index;
		Game.LaunchGame();
		Host.Run(1.6f);
		if (Player.Find("TutoSprite") != null) Do("click Tuto", "wait 1.1");
	}

	/// <summary>Chooses a projectile and pulls the pouch so that the shot passes through the target point.</summary>
	protected static void Shoot(string type, Vector3 target, float flightTime = 0.6f)
	{
		if (GameManager.GetLanceurManager().CurrentProjectile.GetProjectileType().ToString() != type) Do("click " + type + "Button");
		Vector3 from = GameManager.GetLanceurManager().Panier.InitialPositionOfPanier;
		float g = -Physics.gravity.y, dt = 0.02f;
		Vector3 velocity = new Vector3((target.x - from.x) / flightTime, (target.y - from.y + g * flightTime * (flightTime + dt) / 2) / flightTime, 0);
		Vector3 pull = -velocity / GameManager.GetLanceurManager().velocityFactor;
		Assert.True(pull.magnitude <= GameManager.GetLanceurManager().maxDistancePanier, "target out of reach");
		Do(FormattableString.Invariant($"drag panier {pull.x} {pull.y}"));
	}
}
