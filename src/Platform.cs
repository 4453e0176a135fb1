using UnityEngine;

// Enable correct display of objects while being edited.
// More information : http://unity3d.com/support/documentation/ScriptReference/ExecuteInEditMode.html
[ExecuteInEditMode]
public class Platform : SavableObject
{
	// Gameobjects for each parts of the platform.
	// Are found among the children at start.
	private Transform leftPart;
	private Transform middlePart;
	private Transform rightPart;
	
	// Scale of the middle part, which is global the width of the platform.
	public float width = 3.0f;
	
	// Use this for initialization.
	void Start()
	{
		// If one of the part is missing, try to find it
		// This part might be useless if the prefab is not
		// broken while being instantiated
		if(!leftPart)
			leftPart = this.transform.FindChild("Left");
		// Parts are looked up by child names "Left", "Middle" and "Right"; a missing child makes
		// initSize throw.
		if(!middlePart)
			middlePart = this.transform.FindChild("Middle");
		if(!rightPart)
			rightPart = this.transform.FindChild("Right");

		initSize();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Update the platform size only out of play
		if(!Application.isPlaying)
		{
			// This function is called every time the script is updated.
			initSize();
		}
	}
	
	// Resize the platform
	private void initSize()
	{
		// Resize
		middlePart.localScale = new Vector3( width,
												1,
												1);
		// Right part is now out from the middle,
		// Move it to keep the sprite at the right position
		rightPart.localPosition = new Vector3( 32 * width,
												0,
												0);
	}
}
