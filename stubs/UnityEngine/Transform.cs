// Stand-in for Unity's Transform and RectTransform: the object tree with local and world positions
// (rotation is kept but not composed into positions; no renderer reads it here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition;
		Vector3 _localScale = Vector3.one;
		Quaternion _localRotation = Quaternion.identity;
		public bool hasChanged = true;

		internal void takeOver(Transform old)
		{
			gameObject = old.gameObject;
			_parent = old._parent;
			if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (var c in children) c._parent = this;
			_localPosition = old._localPosition;
			_localScale = old._localScale;
			_localRotation = old._localRotation;
		}

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// With worldPositionStays only the world position is kept here; Unity also keeps the world
		/// rotation and scale.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			var world = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = world;
			hasChanged = true;
			bool isActive = gameObject.activeInHierarchy;
			if (!wasActive && isActive) EngineHost.activateTree(gameObject);
			else if (wasActive && !isActive) EngineHost.deactivateTree(gameObject);
		}
		/// <summary>
		/// An object without a parent is left where it is here, unlike Unity, which reorders it
		/// among the scene's root objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent.children.Remove(this);
			_parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
		}

		/// <summary>Finds a descendant by a path of child names separated by '/'.</summary>
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (!c.destroyed && c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; hasChanged = true; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; hasChanged = true; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; hasChanged = true; } }
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }
		public Vector3 position
		{
			get { return TransformPointOfParent(_localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		Vector3 TransformPointOfParent(Vector3 local) { return _parent == null ? local : _parent.TransformPoint(local); }
		public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var d = p - position;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y) - anchorCenterOffset(); }
			set { var p = value + anchorCenterOffset(); localPosition = new Vector3(p.x, p.y, localPosition.z); }
		}
		Vector2 parentSize() { var p = parent as RectTransform; return p == null ? Vector2.zero : p.rect.size; }
		Vector2 anchorCenterOffset()
		{
			// The anchors' reference point (inside the anchor box, by the pivot), from the parent's pivot.
			var p = parent as RectTransform;
			if (p == null) return Vector2.zero;
			var pr = p.rect;
			return new Vector2(pr.xMin + pr.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), pr.yMin + pr.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
		}
		public Rect rect
		{
			get
			{
				var size = Vector2.Scale(parentSize(), anchorMax - anchorMin) + sizeDelta;
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { var o = offsetMax; setOffsets(value, o); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { var o = offsetMin; setOffsets(o, value); }
		}
		void setOffsets(Vector2 min, Vector2 max)
		{
			sizeDelta = max - min;
			anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}

	public static class RectTransformUtility
	{
		/// <summary>Screen space is world space here: the UI sits on an overlay canvas at the origin.</summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			var corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			return screenPoint.x >= corners[0].x && screenPoint.x <= corners[2].x && screenPoint.y >= corners[0].y && screenPoint.y <= corners[2].y;
		}
		/// <summary>
		/// The camera is ignored here, unlike Unity, which uses it to map the screen point into the
		/// canvas's space.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) { return RectangleContainsScreenPoint(rect, screenPoint); }
	}
}
