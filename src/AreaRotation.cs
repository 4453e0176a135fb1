using UnityEngine;

public class AreaRotation : MonoBehaviour
{
	// variable
	public float speed = 10f;
	
	// constructors
	public AreaRotation()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Negative angle turns clockwise seen down +z; speed is degrees/second.
		transform.Rotate(Vector3.forward, -Time.deltaTime * speed);
	}
}
