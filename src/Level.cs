/*
 * Holds a saved level as plain data and rebuilds the scene from it. Load clears the current saved
 * objects, effect areas and reliefs, instantiates prefabs by file name through the scene's
 * ObjectInstantier, and resolves cross-references in a second pass. It then fills the four
 * background layers and copies stored variables into the LevelData component. Variables are
 * key/value strings typed as int, float or string; SaveData and SaveField write them, and LoadData
 * and LoadField read them back using the same prefix.fieldName keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class Level : ScriptableObject
{
    public BackgroundContent bgContent;        
    public List<LevelObject> objects = new List<LevelObject>();
    public List<GenericData> variables = new List<GenericData>();
    public List<ReliefData> reliefList = new List<ReliefData>();

    public Level()
    {
    }

    /// <summary>
    /// Empties objects and variables only; bgContent and reliefList keep their contents.
    /// </summary>
    public void Init()
    {
        objects = new List<LevelObject>();
        variables = new List<GenericData>();
    }

    /// <summary>
    /// "Assets/Objects/Relief/Relief.prefab" becomes "Relief"; everything after the first dot of
    /// the file name is dropped, so "a.b.prefab" becomes "a".
    /// </summary>
    static GameObject InstantiatePrefab(string path, Vector3 position)
    {
        // Get rid of the directory and extension
        string[] splitPath = path.Split('/');
        string name = splitPath[splitPath.Length - 1];
        name = name.Split('.')[0];

        ObjectInstantier OI = (ObjectInstantier)FindObjectOfType(typeof(ObjectInstantier));
        return OI.Instantiate(name, position, Quaternion.identity);
    }

    public void Load()
    {
        // Destroy all SavableObject / EffectArea
        SavableObject[] savableObjects = FindObjectsOfType(typeof(SavableObject)) as SavableObject[];
        foreach (SavableObject obj in savableObjects)
        {
            DestroyImmediate(obj.gameObject);
        }

        GameObject[] effArray = GameObject.FindGameObjectsWithTag("EffectArea");
        foreach (GameObject eff in effArray)
        {
            DestroyImmediate(eff);
        }

        // create gameobject from objects
        Dictionary<int, UnityEngine.Object> refDict = new Dictionary<int, UnityEngine.Object>();
        // First pass creates every object and records both its SavableObject and its GameObject
        // under the instance IDs saved with the level, so the second pass can hand
        // UnserializeValues references to any object regardless of list order.
        foreach (LevelObject lo in objects)
        {
            GameObject go = InstantiatePrefab(lo.prefabPath, lo.position);
            if(go == null)
            {
                Debug.LogError("Failed to instantiate prefab for object " + lo.name);
            }

            refDict[lo.instanceID] = go.GetComponent<SavableObject>();
            refDict[lo.gameObjectInstanceID] = go;
        }

        foreach (LevelObject lo in objects)
        {
            GameObject go = refDict[lo.gameObjectInstanceID] as GameObject;
            go.name = lo.name;
            // Transform values are applied after instantiation, replacing whatever position,
            // rotation and scale the prefab set.
            go.transform.position = lo.position;
            go.transform.localRotation = lo.rotation;
            go.transform.localScale = lo.scale;

            SavableObject savable = go.GetComponent<SavableObject>();
            if (lo.entityValues != null)
            {
                savable.UnserializeValues(lo.entityValues, refDict);
            }
        }

        /// Load background
        LoadObjects(bgContent.farObjects, "ParallaxLayerFar");
        LoadObjects(bgContent.nearObjects, "ParallaxLayerNear");
        LoadObjects(bgContent.backgroundLayerObjects, "BackgroundFrontLayer");
        LoadObjects(bgContent.groundObjects, "GroundScaler");

        // Load variables
        LevelData levelData = GameManager.GetLevelInstance().GetComponent<LevelData>();
        // Cleared first because LoadData leaves a field untouched when its key is absent, which
        // would otherwise carry a previous level's tutorial over.
        levelData.tutoType = string.Empty;
        LoadData("LevelData", levelData);

        // Deal with specials cases
        object xLimit = LoadField("LevelLimit.right");
        // The stored values must be floats: casting a boxed int to float throws
        // InvalidCastException.
        if (xLimit != null)
        {
            GameObject.Find("LevelLimit").transform.position = new Vector3((float)xLimit, 0, 0);
        }

        object lanceurX = LoadField("Lanceur.x");
        object lanceurY = LoadField("Lanceur.y");
        if (lanceurX != null && lanceurY != null)
        {
            GameObject.Find("Lanceur").transform.position = new Vector3((float)lanceurX, (float)lanceurY, 0);
        }

        // Load relief
        var reliefArray = FindObjectsOfType(typeof(Relief)) as Relief[];
        foreach(Relief rel in reliefArray)
        {
            DestroyImmediate(rel.gameObject);
        }

        // Each relief keeps the prefab's y and z and takes only its name, x and squares from the
        // data; the squares are copied into a new list so the relief does not share the saved list
        // object.
        foreach(ReliefData rd in reliefList)
        {
            GameObject relgo = InstantiatePrefab("Assets/Objects/Relief/Relief.prefab", Vector3.zero);
            Relief rel = relgo.GetComponent<Relief>();
            rel.name = rd.name;
            rel.transform.position = new Vector3(rd.x, rel.transform.position.y, rel.transform.position.z);
            rel.reliefSquareList = new List<ReliefSquare>(rd.squareList);
        }
    }

    void LoadObjects(List<LevelObject> list, string parentName)
    {
        GameObject go = GameObject.Find(parentName);
        Utilities.DestroyChildrenImmediate(go.transform);

        foreach (LevelObject lo in list)
        {
            GameObject cgo = InstantiatePrefab(lo.prefabPath, Vector3.zero);
            if (cgo == null)
            {
                Debug.LogError("Failed to instantiate prefab for object " + lo.name);
            }
            cgo.name = lo.name;

            // Using parent variable to set parent, because the result is not the right scale.
            cgo.transform.parent = go.transform;
            // Position is set in world space after parenting, while scale is local, so it
            // multiplies with the parent's scale.
            cgo.transform.position = lo.position;
            cgo.transform.localScale = lo.scale;

            // Set the z component of the gameObject to 0.
            // Use localPosition as needed because parent can be scaled.
            Vector3 temp = cgo.transform.localPosition;
            temp.z = 0;
            cgo.transform.localPosition = temp;
        }
    }

    /// <summary>
    /// Copies each public field of source onto dest by reflection, logging each field and value;
    /// dest must be of a type that has those fields for SetValue to succeed.
    /// </summary>
    static void copyObject(object source, object dest)
    {
        Type t = source.GetType();
        FieldInfo[] finfos = t.GetFields();
        foreach (FieldInfo fi in finfos)
        {
           object v = fi.GetValue(source);
           fi.SetValue(dest, v);
           Debug.Log(fi + " " + v);
        }
    }

    /// <summary>
    /// Writes each public field of obj as prefix.fieldName, skipping values MakeGenericData
    /// rejects. Entries are appended without removing old keys, and lookups use List.Find, so the
    /// earliest entry for a key is the one read back.
    /// </summary>
    void SaveData(string prefix, object obj)
    {
        Type t = obj.GetType();
        FieldInfo[] finfos = t.GetFields();
        foreach (FieldInfo fi in finfos)
        {
            object v = fi.GetValue(obj);
            GenericData g = MakeGenericData(v);
            if (g != null)
            {
                g.key = prefix + "." + fi.Name;
                variables.Add(g);
            }
        }
    }

    void SaveField(string fieldName, object val)
    {
        GenericData g = MakeGenericData(val);
        if (g != null)
        {
            g.key = fieldName;
            variables.Add(g);
        }
    }

    /// <summary>
    /// Returns null for unsupported types, and also for null input after logging. Floats are written
    /// in the invariant culture, so the asset reads the same on every machine.
    /// </summary>
    static GenericData MakeGenericData(object val)
    {
        GenericData g = new GenericData();
        if (val is int)
        {
            g.type = "int";
            g.val = val.ToString();
        }
        else if (val is float)
        {
            g.type = "float";
            g.val = ((float)val).ToString(CultureInfo.InvariantCulture);
        }
        else if (val is string)
        {
            g.type = "string";
            g.val = val.ToString();
        }
        else 
        {
            Debug.LogError("Unknown type : " + val.GetType());
            return null;
        }
        return g;
    }

    /// <summary>
    /// Fields without a stored key keep their current value; a stored value is boxed as int, float
    /// or string and must match the field's type for SetValue to succeed.
    /// </summary>
    void LoadData(string prefix, object obj)
    {
        Type t = obj.GetType();
        FieldInfo[] finfos = t.GetFields();
        foreach (FieldInfo fi in finfos)
        {
            string key = prefix + "." + fi.Name;
            GenericData g = variables.Find(gd => gd.key == key);

            if (g != null)
            {
                fi.SetValue(obj, ParseGenericData(g));
            }
        }
    }

    /// <summary>
    /// Reads the stored values into a new LevelData without touching the scene; fields absent from
    /// variables keep their defaults.
    /// </summary>
    public LevelData GetLevelData()
    {
        LevelData levelData = new LevelData();
        LoadData("LevelData", levelData);
        return levelData;
    }

    /// <summary>
    /// Returns the parsed value, or null when no entry has that key.
    /// </summary>
    object LoadField(string fieldName)
    {
        GenericData g = variables.Find(gd => gd.key == fieldName);
        if(g != null)
        {
            return ParseGenericData(g);
        }
        return null;
    }

    /// <summary>
    /// The type tag must be exactly "int", "float" or "string"; any other tag logs an error and
    /// yields null.
    /// </summary>
    static object ParseGenericData(GenericData data)
    {
        if (data.type == "int")
        {
            return Int32.Parse(data.val);
        }
        else if (data.type == "float")
        {
            // Parsing uses the invariant culture, like the ToString that stored it.
            return float.Parse(data.val, CultureInfo.InvariantCulture);
        }
        else if (data.type == "string")
        {
            return data.val;
        }
        else
        {
            Debug.LogError("Unknown type : " + data.type);
            return null;
        }
    }
}

/// <summary>
/// Load reads farObjects, nearObjects, backgroundLayerObjects and groundObjects into the scene
/// objects named ParallaxLayerFar, ParallaxLayerNear, BackgroundFrontLayer and GroundScaler, in
/// that order.
/// </summary>
[Serializable]
public class BackgroundContent
{
    public List<LevelObject> farObjects;
    public List<LevelObject> nearObjects;
    public List<LevelObject> backgroundLayerObjects;
    public List<LevelObject> groundObjects;
    public List<LevelObject> others;

    public BackgroundContent()
    {
    }
}

/// <summary>
/// One relief: its name, its x position and the squares copied into the Relief component on load.
/// </summary>
[Serializable]
public class ReliefData
{
    public string name;
    public float x;
    public List<ReliefSquare> squareList; 


    public ReliefData()
    {
    }
}
