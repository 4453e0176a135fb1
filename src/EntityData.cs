/// <summary>
/// Saved form of one public field of a level object: its name and its value as text.
/// </summary>
[System.Serializable]
public class EntityData {
	public string name;
	public string value;
}
