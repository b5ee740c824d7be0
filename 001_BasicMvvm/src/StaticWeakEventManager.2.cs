/*
 * Subscribes handlers to static events while holding each subscriber only through a weak
 * reference, so subscribing does not keep the subscriber alive. AddHandler wraps the handler in a
 * listener whose proxy delegate is what the event actually holds. Listeners are kept in one shared
 * list guarded by a lock. A listener whose target has been collected is unsubscribed on its next
 * raise, when Remove scans past it, or by a periodic sweep that the static constructor starts on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace BasicMvvm
{
    /// <summary>
    /// TEventHandler must be a delegate type with an (object, TEventArgs) signature, because
    /// ProxyHandler is bound to it; the class constraint alone does not enforce this.
    /// </summary>
    public static class StaticWeakEventManager<TEventArgs, TEventHandler>
        where TEventArgs : EventArgs
        where TEventHandler : class
    {
        public static void AddHandler(Type type, string eventName, TEventHandler handler)
        {
            WeakListener.StartNew(type, eventName, handler);
        }

        public static void RemoveHandler(Type type, string eventName, TEventHandler handler)
        {
            WeakListener.Remove(type, eventName, handler);
        }

        /// <summary>
        /// Being nested in a generic class, each pair of type arguments gets its own listener list
        /// and its own cleanup loop.
        /// </summary>
        private sealed class WeakListener
        {
            /// <summary>
            /// Milliseconds, so the sweep runs once a minute.
            /// </summary>
            private const int CleanupPeriod = 60000;
            private static List<WeakListener> _listeners
                = new List<WeakListener>();

            private Delegate _proxyDelegate;
            private EventInfo _event;
            private Type _sourceType;
            private string _eventName;
            private MethodInfo _eventHandlerMethod;
            private WeakReference<object> _eventHandlerTarget;

            /// <summary>
            /// Runs once for each closed type, on first use; the loop it starts is never awaited
            /// and has no exit.
            /// </summary>
            static WeakListener()
            {
                CleanupDeadListeners();
            }

            public static void StartNew(Type sourceType, string eventName, TEventHandler handler)
            {
                if (sourceType == null || handler == null)
                {
                    throw new ArgumentException("Both source and handler must be non-null");
                }

                // dynamic lets the code read Target and call GetMethodInfo on a handler known only
                // to be a class.
                dynamic dynamicHandler = handler;

                var wl = new WeakListener
                {
                    _event = sourceType.GetTypeInfo().GetDeclaredEvent(eventName),
                    _sourceType = sourceType,
                    _eventName = eventName,
                    _eventHandlerMethod = RuntimeReflectionExtensions.GetMethodInfo(dynamicHandler),
                    // A static handler has no target and keeps a null reference.
                    _eventHandlerTarget = dynamicHandler.Target == null ? null : new WeakReference<object>(dynamicHandler.Target)
                };

                // GetDeclaredEvent sees only events declared on sourceType itself, so an inherited
                // event also ends up here.
                if (wl._event == null)
                {
                    throw new ArgumentException(string.Format(
                        "There is no event named {0} on type {1}", eventName, sourceType.Name));
                }

                // The event source holds this proxy and, through it, the listener strongly; the
                // subscriber is reached only via the weak reference.
                wl._proxyDelegate =
                    typeof(WeakListener)
                    .GetTypeInfo()
                    .GetDeclaredMethod("ProxyHandler")
                    .CreateDelegate(typeof(TEventHandler), wl);

                // A null target means a static event.
                wl._event.AddEventHandler(null, wl._proxyDelegate);

                lock (_listeners)
                    _listeners.Add(wl);
            }

            public static void Remove(Type sourceType, string eventName, TEventHandler handler)
            {
                // Iterates a copy because IsEqual may dispose a dead listener and remove it from
                // the list. The lock is held because the cleanup loop may run on another thread.
                WeakListener listener;
                lock (_listeners)
                    listener = _listeners.ToArray().FirstOrDefault(i => i.IsEqual(sourceType, eventName, handler));
                if (listener != null)
                {
                    listener.Dispose();
                }
            }

            /// <summary>
            /// Matches on the method itself and its target.
            /// </summary>
            private bool IsEqual(Type sourceType, string eventName, TEventHandler handler)
            {
                object eht = null;
                // A static handler's listener always compares; one whose target was collected
                // cannot match and unsubscribes itself.
                if (_eventHandlerTarget == null || _eventHandlerTarget.TryGetTarget(out eht))
                {
                    return
                        _eventName == eventName &&
                        _sourceType == sourceType &&
                        _eventHandlerMethod == RuntimeReflectionExtensions.GetMethodInfo((dynamic)handler) &&
                        eht == ((dynamic)handler).Target;
                }

                Dispose();
                return false;
            }

            private bool IsAlive()
            {
                object eht;
                return _eventHandlerTarget == null || _eventHandlerTarget.TryGetTarget(out eht);
            }

            private void Dispose()
            {
                _event.RemoveEventHandler(null, _proxyDelegate);
                lock (_listeners)
                    _listeners.Remove(this);
            }

            private static async void CleanupDeadListeners()
            {
                while (true)
                {
                    await Task.Delay(CleanupPeriod);

                    lock (_listeners)
                        foreach (var listener in _listeners.Where(i => !i.IsAlive()).ToArray())
                        {
                            listener.Dispose();
                        }
                }
            }

            private void ProxyHandler(object sender, TEventArgs e)
            {
                object eht = null;
                // Once the target is collected, the event is no longer forwarded, and the listener
                // unsubscribes on this first raise.
                if (_eventHandlerTarget == null || _eventHandlerTarget.TryGetTarget(out eht))
                {
                    // eht stays null for a static handler, which Invoke then runs without an
                    // instance.
                    _eventHandlerMethod.Invoke(eht, new object[] { sender, e });
                    return;
                }

                Dispose();
            }
        }

    }

}
