using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// Launcher state machine: WAIT, then PREPARE_LAUNCH, LAUNCHING, LAUNCHED, and either respawn or
/// NOPROJECTILE.
/// </summary>
public class LanceurManager : MonoBehaviour
{
	#region VARIABLES
	public enum State
	{
		//Wait
		WAIT,

		//Mouse is down? on the projectile -> visee
		PREPARE_LAUNCH,

		//Mouse is up -> the morceau revient a sa place
		LAUNCHING,

		//Projectile while in the air affected by other physics elements
		LAUNCHED,

		//Player has launch all projectiles -> no more available for the level
		NOPROJECTILE
	}
	private Elastique elastique;
	private Panier panier;

	public State currentState;
	public float retractationSpeed = 10f;
	public float maxDistancePanier = 0.5f;
	public float velocityFactor = 2f;
	public float distanceBetweenTrail = 0.5f;
	public float epsilonVelocity = 0.01f;
	public float projectilePhysicsFactor = 1f;
	private BaseProjectile currentProjectile;
	private Vector3 velocityToAffectToProjectile;
	public GameObject trailPrefab;
	private Trail trail = new Trail ();
	private bool mustDisplayTrail = true;
	#endregion

	#region GET/SET
	public Elastique Elastique {
		get {
			return elastique;
		}
	}

	public Panier Panier {
		get {
			return panier;
		}
	}

	public Vector3 VelocityToAffectToProjectile {
		get {
			return velocityToAffectToProjectile;
		}
		set {
			velocityToAffectToProjectile = value;
		}
	}

	public State CurrentState {
		get {
			return currentState;
		}
		set {
			currentState = value;
		}
	}

	public BaseProjectile CurrentProjectile {
		get {
			return currentProjectile;
		}
		set {
			currentProjectile = value;
		}
	}

	public Trail Trail {
		get {
			return trail;
		}
	}

	public bool MustDisplayTrail {
		get {
			return mustDisplayTrail;
		}
		set {
			mustDisplayTrail = value;
		}
	}
	#endregion

	void Start ()
	{
		currentState = State.NOPROJECTILE;
		elastique = GameObject.Find ("elastique").GetComponent<Elastique> ();
		panier = GameObject.Find ("panier").GetComponent<Panier> ();
		
		currentProjectile = GetFirstAvailableProjectile ();
		if (currentProjectile != null) {
			//SET FIRST ONE
			currentProjectile.rigidbody.isKinematic = false;
			currentState = State.WAIT;
		} 

		//Parametrage de la physique
		Physics.gravity = new Vector3 (0.0f, -3767.04f * (projectilePhysicsFactor * projectilePhysicsFactor), 0.0f);
		velocityFactor *= projectilePhysicsFactor;
	}

	private void RespawnProjectile ()
	{
		//Get level data remaining projectiles
		LevelInstance li = GameManager.GetLevelInstance ();
		LevelData ld = li.LevelData;

		// Reads the LevelData field named projectile<Type>Count by reflection; a type with no such
		// field gives a null FieldInfo.
		string fieldProjectileType = "projectile" + currentProjectile.GetProjectileType ().ToString () + "Count";
		FieldInfo fieldProjectileCount = ld.GetType ().GetField (fieldProjectileType);
		int projectileCount = (int)fieldProjectileCount.GetValue (ld);

		currentProjectile.removeInfectedFeedback ();

		//SOMETHING ON GAMEOBJECT PANIER
		if (projectileCount > 0) {
			currentProjectile.SetCurrentProjectile (true);
			//PREFAB FORCED TO NOT COLLIDE WITH Projectiles LAYER (don't enable this, or projectile destroyed intermediary)
			currentProjectile.collider.enabled = false;
		} 
			
		//ANOTHER PROJECTILE AVAILABLE
		else {
			//Deactivate current projectile forever
			currentProjectile.rigidbody.isKinematic = true;

			BaseProjectile baseProjectile;
			//FETCH NEXT AVAILABLE PROJECTILE TO SPAWN
			baseProjectile = GetFirstAvailableProjectile ();
			if (baseProjectile != null) {
				//SET NEW PROJECTILE
				baseProjectile.SetCurrentProjectile (true);
			}
			// Null when nothing is left, which leaves the state as NOPROJECTILE.
			currentProjectile = baseProjectile;
		}
	}

	private BaseProjectile GetFirstAvailableProjectile ()
	{
		LevelInstance li = GameManager.GetLevelInstance ();
		LevelData ld = li.LevelData;

		//We sort list to get any first projectile
		BaseProjectile.Type projectileType = BaseProjectile.Type.Brain;
		if (ld.projectileSkullCount > 0) {
			projectileType = BaseProjectile.Type.Skull;
		}
		if (ld.projectileStomachCount > 0) {
			projectileType = BaseProjectile.Type.Stomach;
		}
		if (ld.projectileEyeCount > 0) {
			projectileType = BaseProjectile.Type.Eye;
		}
		if (ld.projectileVertebraCount > 0) {
			projectileType = BaseProjectile.Type.Vertebra;
		}
		if (ld.projectileScarecrowCount > 0) {
			projectileType = BaseProjectile.Type.Scarecrow;
		}
		if (ld.projectileThoraxCount > 0) {
			projectileType = BaseProjectile.Type.Thorax;
		}
		if (projectileType == BaseProjectile.Type.Brain && ld.projectileBrainCount <= 0) {
			return null;
		}

		List<GameObject> projectiles = new List<GameObject> (GameObject.FindGameObjectsWithTag ("Projectiles"));
		// Throws if no tagged projectile of that type exists in the scene.
		return projectiles.Find (obj => obj.GetComponent<BaseProjectile> ().GetProjectileType () == projectileType).GetComponent<BaseProjectile> ();
	}

	void Update ()
	{
		switch (currentState) {
		case State.WAIT:
			currentProjectile.AttachToPanier ();
			break;
		case State.PREPARE_LAUNCH:
			currentProjectile.AttachToPanier ();
			break;
		case State.LAUNCHING:
			currentProjectile.AttachToPanier ();
			trail.DisplayTrail ();
			//Mis a false a la fin du prepare launch
			currentProjectile.collider.enabled = true;
			break;
		case State.LAUNCHED:
			if (mustDisplayTrail) {
				trail.DisplayTrail ();
			}

				
			// Settles when almost stopped, or when it falls below -100 or flies out of range.
			if (currentProjectile.rigidbody.velocity.magnitude < epsilonVelocity || currentProjectile.transform.position.y < -100 || currentProjectile.transform.position.y > 1000000) {
				currentState = State.NOPROJECTILE;
				RespawnProjectile ();
			}

			break;
		}
	}

}
