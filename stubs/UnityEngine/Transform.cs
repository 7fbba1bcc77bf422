// Part of the stand-in for the Unity engine: position, rotation, scale and hierarchy of a GameObject.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Position, rotation and scale of an object, and its place in the hierarchy. World values are
	/// computed through the parent chain (world = parent * local).
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		#region Fields

		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;
		private Transform m_Parent;
		private readonly List<Transform> m_Children = new List<Transform>();

		#endregion

		#region Construction

		/// <summary>Transforms are created by their GameObject.</summary>
		protected Transform()
		{
		}

		#endregion

		#region Local values

		/// <summary>Position relative to the parent.</summary>
		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		/// <summary>Rotation relative to the parent.</summary>
		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		/// <summary>Scale relative to the parent.</summary>
		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		/// <summary>Local rotation as Euler angles in degrees.</summary>
		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		#endregion

		#region World values

		/// <summary>World-space position.</summary>
		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		/// <summary>World-space rotation.</summary>
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		/// <summary>World rotation as Euler angles in degrees.</summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>Approximate world scale (product of the local scales up the chain).</summary>
		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		/// <summary>The red axis in world space.</summary>
		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		/// <summary>The green axis in world space.</summary>
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		/// <summary>The blue axis in world space.</summary>
		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		#endregion

		#region Hierarchy

		/// <summary>The parent; setting it keeps the world position (same as SetParent(value, true)).</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		/// <summary>The topmost transform of the hierarchy.</summary>
		public Transform root
		{
			get
			{
				Transform current = this;
				while (current.m_Parent != null)
				{
					current = current.m_Parent;
				}
				return current;
			}
		}

		/// <summary>Number of children.</summary>
		public int childCount
		{
			get { return m_Children.Count; }
		}

		/// <summary>Sets the parent, keeping the world position, rotation and scale.</summary>
		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>Sets the parent; with <paramref name="worldPositionStays"/> the world values are kept.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent || IsDestroyed)
			{
				return;
			}
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("Cannot make '" + name + "' a child of itself or of one of its children.");
				return;
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			SetParentRaw(parent, -1);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				if (parent != null)
				{
					Vector3 parentScale = parent.lossyScale;
					m_LocalScale = new Vector3(SafeDivide(worldScale.x, parentScale.x), SafeDivide(worldScale.y, parentScale.y), SafeDivide(worldScale.z, parentScale.z));
				}
				else
				{
					m_LocalScale = worldScale;
				}
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				EngineLoop.RefreshHierarchy(gameObject);
			}
		}

		/// <summary>Returns the child at the index.</summary>
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_Children[index];
		}

		/// <summary>Finds a child (including inactive ones) by name or by path "a/b".</summary>
		public Transform Find(string n)
		{
			if (n == null)
			{
				return null;
			}
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.m_Children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		/// <summary>Is this transform <paramref name="parent"/> or one of its descendants?</summary>
		public bool IsChildOf(Transform parent)
		{
			if (parent == null)
			{
				return false;
			}
			for (Transform current = this; current != null; current = current.m_Parent)
			{
				if (ReferenceEquals(current, parent))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Index among its siblings (or among the scene roots).</summary>
		public int GetSiblingIndex()
		{
			return Siblings().IndexOf(this);
		}

		/// <summary>Moves the transform to the index among its siblings.</summary>
		public void SetSiblingIndex(int index)
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
				m_Parent.m_Children.Insert(Clamp(index, m_Parent.m_Children.Count), this);
			}
			else if (gameObject.SceneData != null)
			{
				List<GameObject> roots = gameObject.SceneData.Roots;
				roots.Remove(gameObject);
				roots.Insert(Clamp(index, roots.Count), gameObject);
			}
		}

		/// <summary>Moves the transform to the start of its siblings.</summary>
		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		/// <summary>Moves the transform to the end of its siblings.</summary>
		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		/// <summary>Unparents all children (they keep their world values).</summary>
		public void DetachChildren()
		{
			foreach (Transform child in m_Children.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		/// <summary>Enumerates the children (live, by index, like Unity).</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
			{
				yield return m_Children[i];
			}
		}

		#endregion

		#region Movement

		/// <summary>Moves the transform in its own space.</summary>
		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		/// <summary>Moves the transform in the given space.</summary>
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = relativeTo == Space.World ? position + translation : position + TransformDirection(translation);
		}

		/// <summary>Moves the transform in its own space.</summary>
		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z), Space.Self);
		}

		/// <summary>Rotates by Euler angles in its own space.</summary>
		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		/// <summary>Rotates by Euler angles in the given space.</summary>
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion delta = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				m_LocalRotation = m_LocalRotation * delta;
			}
			else
			{
				rotation = delta * rotation;
			}
		}

		/// <summary>Rotates by Euler angles in its own space.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		/// <summary>Rotates around an axis.</summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion delta = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
			{
				m_LocalRotation = m_LocalRotation * delta;
			}
			else
			{
				rotation = delta * rotation;
			}
		}

		#endregion

		#region Space conversion

		/// <summary>Local point to world space.</summary>
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 inParent = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return m_Parent == null ? inParent : m_Parent.TransformPoint(inParent);
		}

		/// <summary>Local point to world space.</summary>
		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		/// <summary>World point to local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
			return Vector3.Scale(InverseScale(m_LocalScale), unrotated);
		}

		/// <summary>World point to local space.</summary>
		public Vector3 InverseTransformPoint(float x, float y, float z)
		{
			return InverseTransformPoint(new Vector3(x, y, z));
		}

		/// <summary>Local direction to world space (rotation only).</summary>
		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		/// <summary>World direction to local space (rotation only).</summary>
		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		/// <summary>Local vector to world space (rotation and scale).</summary>
		public Vector3 TransformVector(Vector3 vector)
		{
			return TransformPoint(vector) - TransformPoint(Vector3.zero);
		}

		/// <summary>World vector to local space (rotation and scale).</summary>
		public Vector3 InverseTransformVector(Vector3 vector)
		{
			return InverseTransformPoint(vector) - InverseTransformPoint(Vector3.zero);
		}

		#endregion

		#region Internal

		/// <summary>The live child list.</summary>
		internal List<Transform> Children
		{
			get { return m_Children; }
		}

		/// <summary>
		/// Re-parents without keeping world values or running any lifecycle; moves the subtree to the
		/// parent's scene (or to the current scene's roots when unparented).
		/// </summary>
		internal void SetParentRaw(Transform parent, int index)
		{
			SceneData scene = gameObject.SceneData;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			else if (scene != null)
			{
				scene.Roots.Remove(gameObject);
			}
			m_Parent = parent;
			if (parent != null)
			{
				if (index < 0 || index > parent.m_Children.Count)
				{
					parent.m_Children.Add(this);
				}
				else
				{
					parent.m_Children.Insert(index, this);
				}
				gameObject.SetSceneRecursive(parent.gameObject.SceneData);
			}
			else if (scene != null)
			{
				scene.AddRoot(gameObject);
			}
		}

		/// <summary>Removes a destroyed hierarchy from its parent or scene.</summary>
		internal void DetachForDestroy()
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			else if (gameObject.SceneData != null)
			{
				gameObject.SceneData.Roots.Remove(gameObject);
			}
		}

		/// <summary>Takes the place of another transform of the same GameObject (Transform to RectTransform).</summary>
		internal void TakeOver(Transform old)
		{
			m_LocalPosition = old.m_LocalPosition;
			m_LocalRotation = old.m_LocalRotation;
			m_LocalScale = old.m_LocalScale;
			m_Parent = old.m_Parent;
			if (m_Parent != null)
			{
				int index = m_Parent.m_Children.IndexOf(old);
				m_Parent.m_Children[index] = this;
			}
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = this;
				m_Children.Add(child);
			}
			old.m_Children.Clear();
			old.m_Parent = null;
		}

		/// <summary>Copies local position, rotation and scale from another transform.</summary>
		internal virtual void CopyLocalValuesFrom(Transform source)
		{
			m_LocalPosition = source.m_LocalPosition;
			m_LocalRotation = source.m_LocalRotation;
			m_LocalScale = source.m_LocalScale;
		}

		private List<Transform> Siblings()
		{
			if (m_Parent != null)
			{
				return m_Parent.m_Children;
			}
			List<Transform> roots = new List<Transform>();
			if (gameObject.SceneData != null)
			{
				foreach (GameObject root in gameObject.SceneData.Roots)
				{
					roots.Add(root.transform);
				}
			}
			return roots;
		}

		private static int Clamp(int index, int count)
		{
			return index < 0 ? 0 : index > count ? count : index;
		}

		private static float SafeDivide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		private static Vector3 InverseScale(Vector3 scale)
		{
			return new Vector3(SafeDivide(1f, scale.x), SafeDivide(1f, scale.y), SafeDivide(1f, scale.z));
		}

		#endregion
	}
}
