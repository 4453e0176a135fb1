/*
 * Asset that holds an ordered list of Level entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPack : ScriptableObject
{
	public List<Level> levels;
}
