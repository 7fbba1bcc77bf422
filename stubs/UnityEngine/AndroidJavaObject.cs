// Part of the stand-in for the Unity engine: a Java object of the Android player. There is no Java VM here, so a
// call is logged and answers the default value of its return type.
using System;

namespace UnityEngine
{
	/// <summary>A Java object reached through JNI.</summary>
	public class AndroidJavaObject : IDisposable
	{
		#region Fields

		private readonly string m_ClassName;

		#endregion

		#region Constructors

		/// <summary>Stands for an object of the given Java class.</summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		#endregion

		#region Methods

		/// <summary>Calls a Java method: logged; answers default(T).</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject: " + m_ClassName + "." + methodName + " called (no Java VM in the stand-in)");
			return default(T);
		}

		/// <summary>Reads a static Java field: an object of that field's class for an object type, else default(T).</summary>
		public T GetStatic<T>(string fieldName)
		{
			if(typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(m_ClassName + "." + fieldName);
			}
			return default(T);
		}

		/// <summary>Releases the reference.</summary>
		public void Dispose()
		{
		}

		#endregion
	}
}
