/*
 * Base class for entities that can catch fire. On Start each one adds a child trigger box carrying
 * a FireTrigger, then runs the subclass Initialisation hook. Burn sets the burning flag and
 * attaches a fire sprite. Update then calls ApplyFireDamage every frame and counts propagationTime
 * down.
 */
using UnityEngine;

public abstract class BurnableObject : GameEntity
{
	public GameObject firePrefab;
	protected bool isBurning = false;
	protected bool canBurn = false;
	
	public bool CanBurn {
		get {
			return canBurn;
		}
		set {
			canBurn = value;
		}
	}
	
	public bool IsBurning {
		get {
			return isBurning;
		}
		set {
			isBurning = value;
		}
	}
	
	public virtual void AddOilOver(){}
	
	public abstract void ApplyFireDamage();
	/// <summary>
	/// Counts down only while burning and is not clamped at zero.
	/// </summary>
	public float propagationTime = 1.0f;
	public virtual void Initialisation(){}
	
	protected void Start(){
		GameObject boxTriggerPrefabInstance = new GameObject();
		BoxCollider boxTriggerPrefabInstanceCollider = boxTriggerPrefabInstance.AddComponent<BoxCollider>();
		
		boxTriggerPrefabInstance.transform.parent = this.transform;
		boxTriggerPrefabInstance.transform.position = this.transform.position;
		boxTriggerPrefabInstanceCollider.center = this.GetComponent<BoxCollider>().center;
		// The trigger is the collider's world bounds plus 10 on each axis, so fire is picked up
		// slightly before contact.
		boxTriggerPrefabInstanceCollider.size = this.collider.bounds.size + (Vector3.one*10.0f);
		boxTriggerPrefabInstanceCollider.isTrigger = true;
		boxTriggerPrefabInstance.AddComponent<FireTrigger>();
		Initialisation();
	}
	
	public void Burn()
	{
		isBurning = true;
		GameObject fireInstance = (GameObject)GameObject.Instantiate(firePrefab, this.transform.position, this.transform.rotation);
		// The uniform scale makes the fire as wide as this renderer: a 4-wide object over a 2-wide
		// fire sprite gives scale 2. The fire is then raised a quarter of this object's height.
		float scale = (this.renderer.bounds.size.x / fireInstance.renderer.bounds.size.x);
		fireInstance.transform.localScale = new Vector3(scale, scale, 1);
		fireInstance.transform.position+=(Vector3.up*(this.renderer.bounds.size.y/4.0f));
		fireInstance.transform.parent = this.transform;
	}
	
	void Update()
	{
		if(isBurning)
		{
			ApplyFireDamage();
			propagationTime-=Time.deltaTime;
		}
	}
	
}
