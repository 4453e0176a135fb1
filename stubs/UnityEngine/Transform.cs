// Stand-in for Unity's Transform: hierarchy in insertion order, local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stores local position, rotation and scale and derives world values up the parent chain;
	/// setting parent keeps the world pose, Attach does not.
	/// </summary>
	public sealed class Transform : Component, IEnumerable
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		[NonSerialized] Transform parentTransform;
		[NonSerialized] readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPos = position, worldScale = lossyScale;
				Quaternion worldRot = rotation;
				Attach(value);
				position = worldPos;
				rotation = worldRot;
				localScale = Divide(worldScale, value == null ? Vector3.one : value.lossyScale);
			}
		}

		/// <summary>Moves this transform under another without keeping its world pose.</summary>
		internal void Attach(Transform newParent)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>Finds a child by name, or a descendant by a path such as "a/b"; inactive children count.</summary>
		public Transform Find(string name)
		{
			Transform found = this;
			foreach (string part in name.Split('/'))
			{
				found = found.children.Find(c => c.name == part);
				if (found == null) return null;
			}
			return found;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value.Normalized(); } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = (parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value).Normalized(); }
		}

		/// <summary>
		/// A per-axis product of the parents' scales that ignores rotation; Unity derives it from
		/// the world matrix, so with rotated, unevenly scaled parents this and TransformPoint
		/// differ from Unity.
		/// </summary>
		public Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { if (value.sqrMagnitude > 0) rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { if (value.sqrMagnitude > 0) rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
		public Vector3 InverseTransformPoint(Vector3 point) { return Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale); }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRot * Quaternion.AngleAxis(angle, axis); }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
