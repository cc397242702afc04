// Stand-in for UnityEngine (Unity is not rebuilt here): RectTransform, the UI layout rectangle.
// localPosition follows from the anchors in the parent's rect, the pivot and anchoredPosition, as in Unity.
using System;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 anchoredPos = Vector2.zero;
		float localZ;
		Vector2 size = new Vector2(100f, 100f);
		Vector2 minAnchor = new Vector2(0.5f, 0.5f);
		Vector2 maxAnchor = new Vector2(0.5f, 0.5f);
		Vector2 pivotPoint = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get { return anchoredPos; }
			set { anchoredPos = value; hasChanged = true; }
		}

		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(anchoredPos.x, anchoredPos.y, localZ); }
			set { anchoredPosition = new Vector2(value.x, value.y); localZ = value.z; }
		}

		public Vector2 sizeDelta
		{
			get { return size; }
			set { size = value; hasChanged = true; }
		}

		public Vector2 anchorMin
		{
			get { return minAnchor; }
			set { minAnchor = value; hasChanged = true; }
		}

		public Vector2 anchorMax
		{
			get { return maxAnchor; }
			set { maxAnchor = value; hasChanged = true; }
		}

		public Vector2 pivot
		{
			get { return pivotPoint; }
			set { pivotPoint = value; hasChanged = true; }
		}

		public Vector2 offsetMin
		{
			get { return anchoredPos - Vector2.Scale(size, pivotPoint); }
			set
			{
				var offset = value - offsetMin;
				sizeDelta = size - offset;
				anchoredPosition = anchoredPos + Vector2.Scale(offset, Vector2.one - pivotPoint);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPos + Vector2.Scale(size, Vector2.one - pivotPoint); }
			set
			{
				var offset = value - offsetMax;
				sizeDelta = size + offset;
				anchoredPosition = anchoredPos + Vector2.Scale(offset, pivotPoint);
			}
		}

		// The parent's rect in the parent's local space (empty at the origin without a RectTransform parent).
		Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

		// Where the anchors put the pivot when anchoredPosition is zero, in the parent's local space.
		Vector2 AnchorReference
		{
			get
			{
				var pr = ParentRect;
				return new Vector2(
					pr.x + pr.width * Mathf.Lerp(minAnchor.x, maxAnchor.x, pivotPoint.x),
					pr.y + pr.height * Mathf.Lerp(minAnchor.y, maxAnchor.y, pivotPoint.y));
			}
		}

		public Rect rect
		{
			get
			{
				var pr = ParentRect;
				float width = size.x + (maxAnchor.x - minAnchor.x) * pr.width;
				float height = size.y + (maxAnchor.y - minAnchor.y) * pr.height;
				return new Rect(-pivotPoint.x * width, -pivotPoint.y * height, width, height);
			}
		}

		public override Vector3 localPosition
		{
			get
			{
				var reference = AnchorReference;
				return new Vector3(reference.x + anchoredPos.x, reference.y + anchoredPos.y, localZ);
			}
			set
			{
				var reference = AnchorReference;
				anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
				localZ = value.z;
			}
		}

		// Corners in local space: bottom left, top left, top right, bottom right.
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
				return;
			}
			var r = rect;
			fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
			fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
			fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
			fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
				return;
			}
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}

		internal override void CopyLocalFrom(Transform original)
		{
			base.CopyLocalFrom(original);
			if (original is RectTransform o)
			{
				anchoredPos = o.anchoredPos;
				localZ = o.localZ;
				size = o.size;
				minAnchor = o.minAnchor;
				maxAnchor = o.maxAnchor;
				pivotPoint = o.pivotPoint;
			}
		}
	}
}
