// Part of the stand-in for the Unity engine: one pending MonoBehaviour.Invoke / InvokeRepeating.
namespace UnityEngine
{
	/// <summary>A pending Invoke: the target, the method name, when it is due and its repeat rate.</summary>
	internal sealed class InvokeCall
	{
		#region Construction

		/// <summary>Creates the call.</summary>
		public InvokeCall(MonoBehaviour target, string methodName, float dueTime, float repeatRate)
		{
			Target = target;
			MethodName = methodName;
			DueTime = dueTime;
			RepeatRate = repeatRate;
		}

		#endregion

		#region Properties

		/// <summary>The behaviour whose method is called.</summary>
		public MonoBehaviour Target { get; private set; }

		/// <summary>The method name.</summary>
		public string MethodName { get; private set; }

		/// <summary>Scaled time when the call is due.</summary>
		public float DueTime { get; set; }

		/// <summary>Repeat rate in seconds, or a negative value for a single call.</summary>
		public float RepeatRate { get; private set; }

		/// <summary>Set when cancelled or done.</summary>
		public bool Cancelled { get; set; }

		#endregion
	}
}
