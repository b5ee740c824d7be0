/*
 * Subscribes a handler to a named event without the event source keeping the handler's target
 * alive. AddHandler builds a listener that holds the source and the handler's target only through
 * weak references, records the handler's method, and attaches a proxy delegate to the event by
 * reflection. When the event fires, the proxy invokes the recorded method on the target if the
 * target still exists. Each generic instantiation keeps its own static list of listeners, and
 * every access to it locks the list. A loop started by the static constructor disposes dead
 * listeners every 60 seconds. The proxy and Remove also dispose dead listeners they meet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace BasicMvvm
{
    public static class WeakEventManager<TSource, TEventArgs, TEventHandler>
        where TSource : class
        where TEventArgs : EventArgs
        where TEventHandler : class
    {
        public static void AddHandler(
            TSource source,
            string eventName,
            TEventHandler handler)
        {
            WeakListener.StartNew(source, eventName, handler);
        }

        public static void RemoveHandler(
            TSource source,
            string eventName,
            TEventHandler handler)
        {
            WeakListener.Remove(source, eventName, handler);
        }

        private sealed class WeakListener
        {
            private const int CleanupPeriod = 60000; // 60s

            /// <summary>
            /// The list is static in a generic class, so each TSource/TEventArgs/TEventHandler
            /// combination has its own list. It also keeps listeners reachable, because the source
            /// holds only their proxies.
            /// </summary>
            private static readonly List<WeakListener> _listeners;
            private Delegate _proxyDelegate;
            private EventInfo _event;
            private WeakReference<TSource> _eventSource;
            private string _eventName;
            private MethodInfo _eventHandlerMethod;
            private WeakReference<object> _eventHandlerTarget;
            /// <summary>
            /// Runs once per closed generic type. The cleanup call returns at its first await, so
            /// type initialization does not wait for the loop.
            /// </summary>
            static WeakListener()
            {
                _listeners = new List<WeakListener>();

                CleanupDeadListeners();
            }

            public static void StartNew(TSource source, string eventName, TEventHandler handler)
            {
                if (source == null || handler == null)
                {
                    throw new ArgumentException("Both source and handler must be non-null");
                }

                // The handler is constrained only to class, so dynamic binding is used to reach
                // the delegate's MethodInfo and Target.
                var listener = new WeakListener
                {
                    _event = typeof(TSource).GetTypeInfo().GetDeclaredEvent(eventName),
                    _eventSource = new WeakReference<TSource>(source),
                    _eventName = eventName,
                    _eventHandlerMethod = RuntimeReflectionExtensions.GetMethodInfo((dynamic)handler),
                    // A static handler has no target and keeps a null reference.
                    _eventHandlerTarget = ((dynamic)handler).Target == null ? null : new WeakReference<object>
                        (((dynamic)handler).Target)
                };

                // GetDeclaredEvent looks only at events declared on TSource itself, not inherited
                // ones.
                if (listener._event == null)
                {
                    throw new ArgumentException(
                        string.Format("There is no event named {0} on type {1}",
                        eventName, typeof(TSource).Name));
                }

                // Dynamically create a delegate that forwards the source's events
                // to the weakly referenced handler
                listener._proxyDelegate = 
                    typeof(WeakListener).GetTypeInfo().GetDeclaredMethod("ProxyHandler")
                    .CreateDelegate(typeof(TEventHandler), listener);

                // The event now references the proxy, which references this listener and not the
                // handler's target.
                listener._event.AddEventHandler(source, listener._proxyDelegate);

                lock (_listeners)
                    _listeners.Add(listener);
            }

            public static void Remove(TSource source, string eventName, TEventHandler handler)
            {
                // Snapshot, because IsEqual may call Dispose and remove entries from the list. The
                // lock is held because the cleanup loop may run on another thread.
                WeakListener listener;
                lock (_listeners)
                    listener = _listeners.ToArray().FirstOrDefault(i => i.IsEqual(source, eventName, handler));
                if (listener != null)
                    listener.Dispose();
            }

            /// <summary>
            /// Returns true only if both weak references still resolve and the event name, source,
            /// method and target all match. For a static handler, both targets compare as null. A
            /// listener whose source or target has been collected is disposed as a side effect and
            /// reports false.
            /// </summary>
            private bool IsEqual(TSource source, string eventName, TEventHandler handler)
            {
                TSource evtSource;
                if (_eventSource.TryGetTarget(out evtSource))
                {
                    object target = null;
                    if (_eventHandlerTarget == null || _eventHandlerTarget.TryGetTarget(out target))
                    {
                        return _eventName == eventName
                            && evtSource == source
                            && (_eventHandlerMethod == RuntimeReflectionExtensions.GetMethodInfo((dynamic)handler)
                            && target == ((dynamic)handler).Target);
                    }
                }
                Dispose();
                return false;
            }

            private bool IsAlive()
            {
                TSource evtSource;
                if (_eventSource.TryGetTarget(out evtSource))
                {
                    object target;
                    if (_eventHandlerTarget == null || _eventHandlerTarget.TryGetTarget(out target))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// The proxy is detached only while the source is still alive. The listener leaves the
            /// list either way.
            /// </summary>
            private void Dispose()
            {
                TSource evtSource;
                if (_eventSource.TryGetTarget(out evtSource))
                    _event.RemoveEventHandler(evtSource, _proxyDelegate);

                lock (_listeners)
                    _listeners.Remove(this);
            }

            /// <summary>
            /// Loops forever: it waits CleanupPeriod, then disposes every listener whose source or
            /// target has been collected.
            /// </summary>
            private static async void CleanupDeadListeners()
            {
                while (true)
                {
                    await Task.Delay(CleanupPeriod);

                    // Make a copy since we might modify the collection while enumerating
                    lock (_listeners)
                        foreach (var listener in _listeners.Where(i => !i.IsAlive()).ToArray())
                        {
                            listener.Dispose();
                        }
                }
            }

            /// <summary>
            /// CreateDelegate binds this method to TEventHandler, so the handler type must accept
            /// (object, TEventArgs).
            /// </summary>
            private void ProxyHandler(object sender, TEventArgs e)
            {
                object target = null;
                if (_eventHandlerTarget == null || _eventHandlerTarget.TryGetTarget(out target))
                {
                    // For a static handler, target stays null, which Invoke uses for static
                    // methods.
                    _eventHandlerMethod.Invoke(target, new object[] { sender, e });
                }
                else
                {
                    // The first event raised after the target is collected unhooks this listener.
                    Dispose();
                }
            }
        }
    }
}
