using System;

namespace BasicMvvm
{
    /// <summary>
    /// Weak event manager for static events with default event handler type
    /// </summary>
    /// <typeparam name="TEventArgs">weak even type</typeparam>
    public static class StaticWeakEventManager<TEventArgs> where TEventArgs : EventArgs
    {
        /// <summary>
        /// Uses the default EventHandler&lt;TEventArgs&gt; delegate type, so callers need not name
        /// it.
        /// </summary>
        public static void AddHandler(Type type, string eventName, EventHandler<TEventArgs> handler)
        {
            // Subscribes to a static event, identified by its declaring type and the event name.
            StaticWeakEventManager<TEventArgs, EventHandler<TEventArgs>>.
                AddHandler(type, eventName, handler);
        }

        /// <summary>
        /// Pass the same type, event name and handler that were given when adding.
        /// </summary>
        public static void RemoveHandler(Type type, string eventName, EventHandler<TEventArgs> handler)
        {
            // The removal is delegated to the two-parameter manager.
            StaticWeakEventManager<TEventArgs, EventHandler<TEventArgs>>.
                RemoveHandler(type, eventName, handler);
        }
    }
}
