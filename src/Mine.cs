/*
 * A mine sinks toward digDepth below its spawn point until its lifetime runs out. Each playing
 * enemy that enters its trigger and is not yet contaminated gets contaminated, and a score popup
 * appears above it.
 */
using UnityEngine;

public class Mine : SavableObject 
{

	private GameObject infectedFeedback;
	public float digDepth;
	public float lifeTime;
	Vector3 startPos;

	void Start () 
	{
		startPos = transform.position;
		ObjectInstantier oi = FindObjectOfType(typeof(ObjectInstantier)) as ObjectInstantier;
		infectedFeedback = oi.Instantiate("ProjectileInfected");
		infectedFeedback.transform.parent = transform;
		infectedFeedback.transform.localPosition = new Vector3(0, 6, 0);
		infectedFeedback.transform.right = -transform.up;
	}
	
	void Update () 
	{
		if(lifeTime <= 0)
		{
			Object.Destroy(gameObject);
		}
		else
		{
			// Lerping by 2*deltaTime covers that fraction of the remaining gap each frame, so at a
			// deltaTime of 0.02 the mine closes 4% of the distance and slows as it nears the
			// target.
			transform.position = Vector3.Lerp(transform.position, startPos - Vector3.up * digDepth, 2 * Time.deltaTime);
		}
		lifeTime -= Time.deltaTime;
	}

	void OnTriggerEnter(Collider collider) 
	{		
		Ennemy ennemy = collider.gameObject.GetComponent<Ennemy>();
		if (ennemy != null)
		{
			if( !ennemy.alreadyContamined && ennemy.state.IsPlayingState())
			{
				// Revived enemies keep their infection type, and all others are switched to fog.
				if(ennemy.state != Character.State.REVIVED)
				{
					ennemy.infectionType = Character.InfectionType.FOG;
				}
				
				GameManager.GetLevelInstance().inGameMenu.setScoreFeedback(ennemy.transform.position + Vector3.up * 50 + Vector3.back * 0.1f, (string.Empty + GameInstance.GetInstance().GetScoringSetting().infectionQuantityScore * ((int)ennemy.infectionType)), Color.green);
				ennemy.contaminate();
			}
		}
	}
}
