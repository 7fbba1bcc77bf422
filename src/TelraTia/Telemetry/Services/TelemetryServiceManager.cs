using System;
using System.Collections;
using System.Collections.Generic;

namespace TelraTia.Telemetry.Services
{
	/// <summary>
	/// Holds the telemetry services, one of each kind, and hands timed events and user properties on to those that are
	/// enabled.
	/// </summary>
	public static class TelemetryServiceManager
	{
		#region Vars
		/// <summary>
		/// The services, in the order they were created.
		/// </summary>
		private static List<TelemetryService> s_Services = new List<TelemetryService>();

		/// <summary>
		/// The user properties whose value is read each time the properties are updated.
		/// </summary>
		private static Dictionary<string, Func<string>> s_DynamicUserProperties = new Dictionary<string, Func<string>>();
		#endregion

		#region Public properties
		/// <summary>
		/// The services, in the order they were created.
		/// </summary>
		public static IEnumerable<TelemetryService> ListOfServices
		{
			get
			{
				return s_Services;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The service of the given kind, created and added on first use, then initialized.
		/// </summary>
		/// <typeparam name="T">The kind of service</typeparam>
		/// <param name="saveManagerKey">The save key under which the service keeps its data</param>
		/// <returns>The service</returns>
		public static T CreateService<T>(string saveManagerKey) where T : TelemetryService, new()
		{
			T service = (T)s_Services.Find(existing => existing is T);
			if(service == null)
			{
				service = new T();
				s_Services.Add(service);
			}
			service.Initialize(saveManagerKey);
			return service;
		}

		/// <summary>
		/// Starts timing an event on each enabled service.
		/// </summary>
		public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters)
		{
			ForEachEnabledService(service => service.StartTimedEvent(eventName, parameters));
		}

		/// <summary>
		/// Ends timing an event on each enabled service.
		/// </summary>
		public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
		{
			ForEachEnabledService(service => service.EndTimedEvent(eventName, parameters));
		}

		/// <summary>
		/// Sets a user property whose value is read on each <see cref="UpdateUserProperties"/>.
		/// </summary>
		public static void SetUserProperty(string key, Func<string> value)
		{
			s_DynamicUserProperties[key] = value;
		}

		/// <summary>
		/// Sets a user property on each enabled service, which sends it now or on <see cref="UpdateUserProperties"/>.
		/// </summary>
		public static void SetUserProperty(string key, string value)
		{
			ForEachEnabledService(service => service.SetUserProperty(key, value));
		}

		/// <summary>
		/// Adds the values to a user property on each enabled service.
		/// </summary>
		public static void AddUserProperty(string key, Dictionary<string, string> parameters)
		{
			ForEachEnabledService(service => service.AddUserProperty(key, parameters));
		}

		/// <summary>
		/// Appends the values to a user property on each enabled service.
		/// </summary>
		public static void AppendUserProperty(string key, Dictionary<string, string> parameters)
		{
			ForEachEnabledService(service => service.AppendUserProperty(key, parameters));
		}

		/// <summary>
		/// Sets each entry as a user property, then sends the properties.
		/// </summary>
		/// <param name="properties">The properties and their values</param>
		public static void SetUserProperties(IDictionary properties)
		{
			foreach(DictionaryEntry property in properties)
			{
				SetUserProperty(property.Key.ToString(), Convert.ToString(property.Value));
			}
			UpdateUserProperties();
		}

		/// <summary>
		/// Reads the dynamic user properties, then has each enabled service send its properties.
		/// </summary>
		public static void UpdateUserProperties()
		{
			foreach(KeyValuePair<string, Func<string>> property in s_DynamicUserProperties)
			{
				SetUserProperty(property.Key, property.Value());
			}
			ForEachEnabledService(service => service.UpdateUserProperties());
		}
		#endregion

		#region Private Methods
		private static void ForEachEnabledService(Action<TelemetryService> action)
		{
			foreach(TelemetryService service in s_Services)
			{
				if(service.IsEnabled)
				{
					action(service);
				}
			}
		}
		#endregion
	}
}
