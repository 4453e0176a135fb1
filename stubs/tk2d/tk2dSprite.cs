// Replacement for the 2D Toolkit plug-in's sprites (global namespace, as the plug-in's classes are): a
// collection of named blank placeholder sprites with sizes; a sprite sets the mesh size its renderer reports.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector2 size;
}

public class tk2dSpriteCollectionData
{
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	/// <summary>0 for an unknown name: sprite 0 is the collection's placeholder.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id = spriteDefinitions.FindIndex(d => d.name == name);
		return id < 0 ? 0 : id;
	}
}

[RequireComponent(typeof(Renderer))]
public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public int spriteId { get { return _spriteId; } set { _spriteId = value; Build(); } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; Build(); } }

	public int GetSpriteIdByName(string name) { return collection == null ? 0 : collection.GetSpriteIdByName(name); }

	/// <summary>The name of the sprite shown, for the host's screen.</summary>
	public virtual string ShownName { get { return collection == null || _spriteId >= collection.spriteDefinitions.Count ? "" : collection.spriteDefinitions[_spriteId].name; } }

	void Build()
	{
		Vector2 size = collection == null || _spriteId >= collection.spriteDefinitions.Count ? new Vector2(0, 0) : collection.spriteDefinitions[_spriteId].size;
		GetComponent<Renderer>().meshSize = Vector3.Scale(size, _scale);
	}
}
