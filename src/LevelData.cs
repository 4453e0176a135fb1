/*
 * Serializable records describe level contents as key/type/value entries and as placed objects
 * with a transform, prefab path, parent and entity values. LevelData holds per-level projectile
 * counts, a tutorial type and score goals.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class GenericData
{
    public string key;
    public string type;
    public string val;
}

[System.Serializable]
public class LevelObject
{
    public string name;
    public int instanceID;
    public int gameObjectInstanceID;
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;
    public string prefabPath;
    public int parent;
    public List<EntityData> entityValues;
}

public class LevelData : MonoBehaviour
{
    public int projectileSkullCount;
    public int projectileEyeCount;
    public int projectileStomachCount;
    public int projectileFireCount;
    public int projectileVertebraCount;
    public int projectileScarecrowCount;
    public int projectileThoraxCount;
    public int projectileBrainCount;

    public string tutoType;

    /// <summary>
    /// FinishedMenu compares the current score with these goals in order 0, 1, 2, one star each.
    /// </summary>
    public int scoreGoal0;
	public int scoreGoal1;
	public int scoreGoal2;
}
