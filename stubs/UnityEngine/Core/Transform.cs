// Stand-in for UnityEngine (Unity is not rebuilt here): Transform, the hierarchy and position / rotation /
// scale of a GameObject, with world values composed through the parents (translation, rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public bool hasChanged { get; set; } = true;

		// ---- local values ----

		public virtual Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; hasChanged = true; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// This multiplies the scales axis by axis and ignores every rotation in the chain. Unity
		/// folds rotated parents into its lossy scale, so the two differ under a rotated,
		/// non-uniformly scaled parent.
		/// </summary>
		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		// ---- conversions between local and world space ----

		public Vector3 TransformPoint(Vector3 point)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			var p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			return DivideByScale(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public Vector3 TransformVector(Vector3 vector)
		{
			var v = localRotation * Vector3.Scale(localScale, vector);
			return parentTransform == null ? v : parentTransform.TransformVector(v);
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			var v = parentTransform == null ? vector : parentTransform.InverseTransformVector(vector);
			return DivideByScale(Quaternion.Inverse(localRotation) * v, localScale);
		}

		static Vector3 DivideByScale(Vector3 v, Vector3 scale)
		{
			return new Vector3(scale.x == 0f ? 0f : v.x / scale.x, scale.y == 0f ? 0f : v.y / scale.y, scale.z == 0f ? 0f : v.z / scale.z);
		}

		// ---- movement ----

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			var turn = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * turn;
			else rotation = turn * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			var turn = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * turn;
			else rotation = turn * rotation;
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root => parentTransform == null ? this : parentTransform.root;

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentTransform)) return;
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("SetParent: '" + name + "' cannot become a child of its own descendant '" + p.name + "'.");
				return;
			}
			var go = gameObject;
			bool wasActive = go.activeInHierarchy;
			var worldPosition = position;
			var worldRotation = rotation;
			var worldScale = lossyScale;

			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);

			if (worldPositionStays)
			{
				rotation = worldRotation;
				localScale = p == null ? worldScale : DivideByScale(worldScale, p.lossyScale);
				position = worldPosition;
			}
			hasChanged = true;
			StandInEngine.HierarchyActivationChanged(go, wasActive);
		}

		internal void RemoveChild(Transform child)
		{
			children.Remove(child);
			child.parentTransform = null;
		}

		public int GetSiblingIndex() => parentTransform == null ? Math.Max(0, Array.IndexOf(gameObject.scene.GetRootGameObjects(), gameObject)) : parentTransform.children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place in this stub, unlike Unity, which reorders the scene's
			// root objects.
			if (parentTransform == null) return;
			var siblings = parentTransform.children;
			siblings.Remove(this);
			siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
		}

		public bool IsChildOf(Transform p)
		{
			for (var t = this; t != null; t = t.parentTransform)
			{
				if (ReferenceEquals(t, p)) return true;
			}
			return false;
		}

		// A child by name, or a path of names separated by '/'.
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (var part in n.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		// Used when AddComponent<RectTransform>() replaces the plain Transform of a GameObject.
		internal void TakeOverFrom(Transform old)
		{
			parentTransform = old.parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			localPosition = old.localPosition;
			localRot = old.localRot;
			localScl = old.localScl;
			children.AddRange(old.children);
			foreach (var child in children) child.parentTransform = this;
			old.children.Clear();
			old.parentTransform = null;
		}

		// Used by Instantiate: the local values of the original.
		internal virtual void CopyLocalFrom(Transform original)
		{
			localPos = original.localPos;
			localRot = original.localRot;
			localScl = original.localScl;
		}

		// Used by Instantiate: adds a clone child without any side effect.
		internal void AttachChildRaw(Transform child)
		{
			child.parentTransform = this;
			children.Add(child);
		}
	}
}
