using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Level object whose public fields are saved by name in the level and set back when Level.Load rebuilds it.
/// </summary>
public class SavableObject : MonoBehaviour {

	/// <summary>
	/// Sets each saved field from its text: numbers, strings, bools and enums, or references to other level
	/// objects by their saved ids (separated by commas for an array), looked up in the ids Level.Load recorded.
	/// </summary>
	public void UnserializeValues(List<EntityData> values, Dictionary<int, UnityEngine.Object> refDict) {
		foreach (EntityData data in values) {
			FieldInfo field = GetType().GetField(data.name);
			if (field == null) {
				Debug.LogError("No field " + data.name + " on " + name);
			} else {
				field.SetValue(this, ParseValue(field.FieldType, data.value, refDict));
			}
		}
	}

	static object ParseValue(Type type, string text, Dictionary<int, UnityEngine.Object> refDict) {
		if (type.IsArray) {
			string[] ids = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			Array array = Array.CreateInstance(type.GetElementType(), ids.Length);
			for (int i = 0; i < ids.Length; i++) {
				array.SetValue(ParseValue(type.GetElementType(), ids[i], refDict), i);
			}
			return array;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type)) {
			UnityEngine.Object found;
			string id = text.Trim();
			if (id == string.Empty || !refDict.TryGetValue(int.Parse(id), out found) || found == null) {
				return null;
			}
			GameObject go = found is GameObject ? (GameObject)found : ((Component)found).gameObject;
			return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
		}
		if (type.IsEnum) {
			return Enum.Parse(type, text);
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}
}
