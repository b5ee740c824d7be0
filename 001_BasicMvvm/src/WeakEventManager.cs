using System;

namespace BasicMvvm
{
	/// <summary>
	/// Manages the connection between event publishers and subscribers using a weak reference.
	/// </summary>
	/// <typeparam name="TSource">The event publisher's type.</typeparam>
	/// <typeparam name="TEventArgs">The event's type.</typeparam>
	public static class WeakEventManager< TSource, TEventArgs >
		where TSource : class
		where TEventArgs : EventArgs
	{
		/// <summary>
		/// Adds the provided EventHandler as a weakly-referenced listener for the specified event.
		/// </summary>
		public static void AddHandler( TSource source, string eventName, EventHandler< TEventArgs > handler )
		{
			// Fixes the handler type to EventHandler<TEventArgs> so callers need not spell out the
			// third type argument.
			WeakEventManager<TSource, TEventArgs, EventHandler<TEventArgs>>.AddHandler(source, eventName, handler);
		}

		/// <summary>
		/// Removes the EventHandler as a listener for the specified event.
		/// </summary>
		public static void RemoveHandler( TSource source, string eventName, EventHandler< TEventArgs > handler )
		{
			// Must be passed the same handler, source and event name given to AddHandler for the
			// subscription to be found and removed.
			WeakEventManager<TSource, TEventArgs, EventHandler<TEventArgs>>.RemoveHandler(source, eventName, handler);
		}
	}
}
