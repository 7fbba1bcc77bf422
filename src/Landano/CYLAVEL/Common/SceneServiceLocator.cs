using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Finds the services of the loaded scene (its context, scroller, camera controllers...) by type, and keeps each
	/// one it found until the scene's view closes and releases the locator.
	/// </summary>
	public class SceneServiceLocator
	{
		#region Vars
		/// <summary>
		/// The locator, null until first asked for and after a release.
		/// </summary>
		private static SceneServiceLocator s_Instance;

		/// <summary>
		/// The services found so far, by type.
		/// </summary>
		private readonly Dictionary<Type, UnityEngine.Object> m_Services = new Dictionary<Type, UnityEngine.Object>();
		#endregion

		#region Public properties
		/// <summary>
		/// The locator of the loaded scene, created when first asked for.
		/// </summary>
		public static SceneServiceLocator Instance
		{
			get
			{
				if(s_Instance == null)
				{
					s_Instance = new SceneServiceLocator();
				}
				return s_Instance;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Drops the locator and the services it kept, so that the next scene's services are looked up afresh.
		/// </summary>
		public static void Release()
		{
			s_Instance = null;
		}

		/// <summary>
		/// The service of the given type: the one found before, or else the first one in the loaded scenes, which is
		/// then kept. Null when there is none.
		/// </summary>
		/// <typeparam name="T">The type of the service</typeparam>
		/// <returns>The service, or null</returns>
		public T GetService<T>() where T : UnityEngine.Object
		{
			UnityEngine.Object service;
			if(!m_Services.TryGetValue(typeof(T), out service) || service == null)
			{
				service = UnityEngine.Object.FindObjectOfType<T>();
				m_Services[typeof(T)] = service;
			}
			return (T)service;
		}
		#endregion
	}
}
