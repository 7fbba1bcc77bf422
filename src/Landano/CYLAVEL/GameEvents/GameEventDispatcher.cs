using System;
using System.Collections.Generic;

namespace Landano.CYLAVEL.GameEvents
{
	/// <summary>
	/// Hands game events to the handlers added for their type.
	/// </summary>
	public static class GameEventDispatcher
	{
		#region Vars
		/// <summary>
		/// The handlers of each event type, as one Action of that type.
		/// </summary>
		private static readonly Dictionary<Type, Delegate> s_Handlers = new Dictionary<Type, Delegate>();
		#endregion

		#region Public Methods
		/// <summary>
		/// Adds a handler for the events of the given type.
		/// </summary>
		/// <typeparam name="T">The event type</typeparam>
		/// <param name="handler">The handler</param>
		public static void AddEventHandler<T>(Action<T> handler) where T : IGameEvent
		{
			Delegate handlers;
			s_Handlers.TryGetValue(typeof(T), out handlers);
			s_Handlers[typeof(T)] = Delegate.Combine(handlers, handler);
		}

		/// <summary>
		/// Removes a handler for the events of the given type. A handler may remove itself while it is called.
		/// </summary>
		/// <typeparam name="T">The event type</typeparam>
		/// <param name="handler">The handler</param>
		public static void RemoveEventHandler<T>(Action<T> handler) where T : IGameEvent
		{
			Delegate handlers;
			if(s_Handlers.TryGetValue(typeof(T), out handlers))
			{
				s_Handlers[typeof(T)] = Delegate.Remove(handlers, handler);
			}
		}

		/// <summary>
		/// Calls the handlers added for the event's type, in the order they were added.
		/// </summary>
		/// <typeparam name="T">The event type</typeparam>
		/// <param name="gameEvent">The event</param>
		public static void DispatchEvent<T>(T gameEvent) where T : IGameEvent
		{
			Delegate handlers;
			if(s_Handlers.TryGetValue(typeof(T), out handlers) && handlers != null)
			{
				((Action<T>)handlers)(gameEvent);
			}
		}
		#endregion
	}
}
