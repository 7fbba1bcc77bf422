// Part of the stand-in for the Unity engine: keyboard, mouse and touch input fed by UnityHost.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Input state. The host queues key, mouse and touch events; they take effect at the start of the
	/// next frame step, and the Down/Up edges last for that step only.
	/// </summary>
	public class Input
	{
		#region Fields

		private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		private static readonly List<KeyValuePair<KeyCode, bool>> s_PendingKeys = new List<KeyValuePair<KeyCode, bool>>();
		private static Vector3 s_MousePosition;
		private static Touch[] s_Touches = new Touch[0];
		private static Touch[] s_PendingTouches;

		#endregion

		#region Properties

		/// <summary>Current mouse position in pixels.</summary>
		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		/// <summary>Number of touches this frame.</summary>
		public static int touchCount
		{
			get { return s_Touches.Length; }
		}

		/// <summary>The touches of this frame.</summary>
		public static Touch[] touches
		{
			get { return (Touch[])s_Touches.Clone(); }
		}

		#endregion

		#region Queries

		/// <summary>Is the key held?</summary>
		public static bool GetKey(KeyCode key)
		{
			return s_Held.Contains(key);
		}

		/// <summary>Was the key pressed this frame?</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		/// <summary>Was the key released this frame?</summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		/// <summary>Is the mouse button held (0 left, 1 right, 2 middle)?</summary>
		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		/// <summary>Was the mouse button pressed this frame?</summary>
		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		/// <summary>Was the mouse button released this frame?</summary>
		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		/// <summary>Returns the touch at the index for this frame.</summary>
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length)
			{
				throw new UnityException("Index out of bounds.");
			}
			return s_Touches[index];
		}

		#endregion

		#region Host feed

		/// <summary>Queues a key (or mouse button as KeyCode.Mouse0+n) press or release for the next step.</summary>
		internal static void QueueKey(KeyCode key, bool down)
		{
			s_PendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, down));
		}

		/// <summary>Moves the mouse.</summary>
		internal static void SetMousePosition(Vector3 position)
		{
			s_MousePosition = position;
		}

		/// <summary>Sets the touches for the next step.</summary>
		internal static void SetPendingTouches(Touch[] touches)
		{
			s_PendingTouches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
		}

		/// <summary>Applies the queued events at the start of a step.</summary>
		internal static void BeginFrame()
		{
			foreach (KeyValuePair<KeyCode, bool> entry in s_PendingKeys)
			{
				if (entry.Value)
				{
					if (s_Held.Add(entry.Key))
					{
						s_Down.Add(entry.Key);
					}
				}
				else if (s_Held.Remove(entry.Key) || s_Down.Contains(entry.Key))
				{
					s_Up.Add(entry.Key);
				}
			}
			s_PendingKeys.Clear();
			s_Touches = s_PendingTouches ?? new Touch[0];
			s_PendingTouches = null;
		}

		/// <summary>Clears the one-frame edges at the end of a step.</summary>
		internal static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
		}

		/// <summary>Back to no input.</summary>
		internal static void Reset()
		{
			s_Held.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_PendingKeys.Clear();
			s_MousePosition = Vector3.zero;
			s_Touches = new Touch[0];
			s_PendingTouches = null;
		}

		#endregion
	}
}
