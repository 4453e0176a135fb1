/*
 * Spreads fire from the parent BurnableObject to overlapping objects once the parent burns and its
 * propagationTime is zero or below.
 */
using UnityEngine;

public class FireTrigger : MonoBehaviour 
{
	void OnTriggerStay(Collider other)
	{
		BurnableObject burnable = transform.parent.GetComponent<BurnableObject>(); 
		if(burnable.IsBurning & burnable.propagationTime <= 0)
		{
			if(other.gameObject.GetComponent<BurnableObject>())
			{
				// Objects that are already burning are skipped, but a Character is told to burn on
				// every stay call.
				if(other.gameObject.GetComponent<BurnableObject>().IsBurning == false)
				{
					other.gameObject.GetComponent<BurnableObject>().Burn();
				}
			}
			if(other.gameObject.GetComponent<Character>() != null)
			{
				
				other.gameObject.GetComponent<Character>().Burn();
			}
		}
	}
	
}
