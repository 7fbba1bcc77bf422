// Part of the stand-in for the Unity engine: the engine's generic exception.
using System;

namespace UnityEngine
{
	/// <summary>Exception thrown by engine API misuse.</summary>
	public class UnityException : Exception
	{
		#region Construction

		/// <summary>Creates the exception.</summary>
		public UnityException() : base("A Unity Runtime error occurred!")
		{
		}

		/// <summary>Creates the exception with a message.</summary>
		public UnityException(string message) : base(message)
		{
		}

		/// <summary>Creates the exception with a message and inner exception.</summary>
		public UnityException(string message, Exception innerException) : base(message, innerException)
		{
		}

		#endregion
	}
}
