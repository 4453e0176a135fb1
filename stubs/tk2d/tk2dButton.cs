// Replacement for the 2D Toolkit plug-in's button: a click (press and release) on its collider, found through
// Camera.main, sends messageName to targetObject; text after the first space is the message's argument.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = "";
	public string buttonDownSprite = "button_down";
	public string buttonUpSprite = "button_up";
	public string buttonPressedSprite = "button_up";

	bool pressed;

	bool UnderMouse()
	{
		RaycastHit hit;
		Camera cam = Camera.main;
		return cam != null && collider != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue) && hit.collider == collider;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0)) pressed = UnderMouse();
		else if (Input.GetMouseButtonUp(0))
		{
			if (pressed && targetObject != null && UnderMouse())
			{
				int space = messageName.IndexOf(' ');
				if (space < 0) targetObject.SendMessage(messageName);
				else targetObject.SendMessage(messageName.Substring(0, space), messageName.Substring(space + 1));
			}
			pressed = false;
		}
	}
}
