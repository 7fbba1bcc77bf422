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

		/// <summary>Sets the parent; with <paramref name="worldPositionStays"/> the world values are kept.</summary>
		private void SetParent(Transform parent, bool worldPositionStays)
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
		private bool IsChildOf(Transform parent)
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

		/// <summary>Enumerates the children (live, by index, like Unity).</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
			{
				yield return m_Children[i];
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

		/// <summary>World point to local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
			return Vector3.Scale(InverseScale(m_LocalScale), unrotated);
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
