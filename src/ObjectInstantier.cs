/*
 * Turns a prefab name into a new instance: Start indexes the inspector's prefabList by GameObject
 * name, and both Instantiate overloads resolve the name through GetPrefab and clone it, returning
 * null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;   //For 'List' type

///<summary> Runtime-Side ObjectInstantier </summary>
public class ObjectInstantier : MonoBehaviour {
	
	public List<GameObject> prefabList;
	private Dictionary<string,GameObject> mapList = new Dictionary<string, GameObject>();
	
	// Use this for initialization
	void Start () {
		foreach(GameObject go in prefabList)
		{
			if(go != null)
			{
				mapList[go.name] = go;
			}
		}
	}

	/// <summary>
	/// Names absent from the map, as before Start has run, fall back to a search of prefabList;
	/// with duplicate names the map keeps the last one.
	/// </summary>
	private GameObject GetPrefab(string name){
		if (!mapList.ContainsKey(name))
		{
			GameObject result;
			result = prefabList.Find(go => go != null && go.name == name);
			if(result == null){
				Debug.LogError("Please add prefab for "+name+" in ObjectInstantier and save the scene.");
				return null;
			}
			return result;
		}
		return mapList[name];
	}
	
	internal GameObject Instantiate(string name)
	{
		GameObject prefab = GetPrefab(name);
		if(prefab != null){
            return (GameObject)Instantiate(prefab);
        }
        return null;
	}
	
	internal GameObject Instantiate(string name, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = GetPrefab(name);
		if(prefab != null){
            return (GameObject)Instantiate(prefab, position, rotation);
        }
        return null;
	}
}
