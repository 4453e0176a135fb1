/*
 * A thrown oil flask. Striking a BurnableObject adds oil to it, and striking an object named
 * Ground spawns an oil zone at the contact point. In both cases the flask is destroyed.
 */
using UnityEngine;

public class LampOil : SavableObject
{
	public GameObject oilZonePrefab;
	
	void OnCollisionEnter(Collision collision) 
	{
		if(collision.gameObject.GetComponent<BurnableObject>()!= null)
		{
			collision.gameObject.GetComponent<BurnableObject>().AddOilOver();
			Destroy(gameObject);
		}
		else if(collision.gameObject.name.StartsWith("Ground"))
		{
			// Only the first contact is used, and z is flattened to 0.
			Vector3 oilPos = new Vector3(collision.contacts[0].point.x,collision.contacts[0].point.y,0);
			Instantiate(oilZonePrefab,oilPos,Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
