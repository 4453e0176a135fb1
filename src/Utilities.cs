/*
 * Deletes every child object of a given transform at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Utilities
{
	public static void DestroyChildrenImmediate( Transform parent )
	{
		List<Transform> children = new List<Transform>();
		
		// The children are copied first because destroying them while iterating the transform
		// would change the collection being walked.
		foreach( Transform child in parent )
		{
			children.Add( child );
		}

		foreach( Transform child in children )
		{
			MonoBehaviour.DestroyImmediate( child.gameObject );
		}
	}
}
