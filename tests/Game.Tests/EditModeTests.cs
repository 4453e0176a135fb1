/*
 * Runs the Prototype scene in the host's edit mode, places a relief, a chain, a platform, a draw
 * bridge and a sheriff from the ObjectInstantier's prefabs, and checks after a frame that their
 * child objects follow the values set on them.
 */
using UnityEngine;
using Xunit;

/// <summary>The designer's view: the host in edit mode, where only [ExecuteInEditMode] scripts run.</summary>
public class EditModeTests : GameTest
{
	[Fact]
	public void ReliefTilesToggleOnAClickAndTheChainPlatformBridgeAndSheriffAreaFollowTheirValues()
	{
		Host.Reset();
		Scenes.Register();
		// The base constructor already started the game in play mode, so the host is reset and
		// EditMode is set before the scene loads.
		Host.EditMode = true;
		Host.LoadScene("Prototype");
		ObjectInstantier objects = One<ObjectInstantier>();
		Relief relief = objects.Instantiate("Relief", new Vector3(400, 0, 0), Quaternion.identity).GetComponent<Relief>();
		relief.reliefSquareList.Add(new ReliefSquare { x = 1, y = 0 });
		relief.reliefSquareList.Add(new ReliefSquare { x = 2, y = 0 });
		relief.inEditMode = true;
		Rope2 chain = objects.Instantiate("Rope2", new Vector3(700, 400, 0), Quaternion.identity).GetComponent<Rope2>();
		Platform platform = objects.Instantiate("Platform", new Vector3(900, 200, 0), Quaternion.identity).GetComponent<Platform>();
		DrawBridge bridge = objects.Instantiate("DrawBridge", new Vector3(1100, 80, 0), Quaternion.identity).GetComponent<DrawBridge>();
		Sheriff sheriff = objects.Instantiate("Sheriff", new Vector3(300, 32, 0), Quaternion.identity).GetComponent<Sheriff>();
		Host.Frame();
		Assert.Equal(new[] { "ReliefCorner(Clone)", "ReliefCorner(Clone)" }, new[] { relief.transform.GetChild(0).name, relief.transform.GetChild(1).name });
		// Clicking one of the two corner tiles removes it, leaving a single tile drawn as
		// ReliefSingle.
		Do("click Relief(Clone)/ReliefCorner(Clone)", "wait 0.1");
		Assert.Equal("ReliefSingle(Clone)", relief.transform.GetChild(0).name);
		Assert.Equal(1, relief.transform.childCount);
		Assert.Equal(5, chain.transform.childCount);
		chain.nodeCount = 3;
		platform.width = 5;
		bridge.size = 192;
		sheriff.shootRange = 300;
		// After this frame: three chain nodes, a Middle scaled to width 5 with Right at 160, a
		// bridge scaled 3 for size 192, and a sphere 600 across for a 300 range.
		Host.Frame();
		Assert.Equal(3, chain.transform.childCount);
		Assert.Equal(5, platform.transform.Find("Middle").localScale.x);
		Assert.Equal(160, platform.transform.Find("Right").localPosition.x);
		Assert.Equal(3, bridge.transform.Find("bridge").localScale.x);
		Assert.Equal(600, sheriff.transform.Find("Sphere").localScale.x);
		// In edit mode the first chain node is expected to stay at rest.
		Assert.Equal(Vector3.zero, chain.transform.GetChild(0).rigidbody.velocity);
	}
}
