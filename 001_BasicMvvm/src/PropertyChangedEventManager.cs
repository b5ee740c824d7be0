using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace BasicMvvm
{
    /// <summary>
    /// Source: https://msdn.microsoft.com/en-us/library/hh883579.aspx
    /// </summary>
    public static class PropertyChangedEventManager
    {
        /// <summary>
        /// The listener subscribes and adds itself to the shared list inside its constructor, so
        /// the new object is not kept here. An empty name means every property.
        /// </summary>
        public static void AddHandler(INotifyPropertyChanged source, PropertyChangedEventHandler handler, string propertyName = "")
        {
            new WeakListener(source, handler, propertyName);
        }

        public static void AddHandler<TSource, TProp>(TSource source, PropertyChangedEventHandler handler, Expression<Func<TSource, TProp>> propertyGet)
            where TSource : INotifyPropertyChanged
        {
            // A lambda such as x => x.Title gives the name "Title".
            string propertyName = ExpressionHelper.GetPropertyName(propertyGet);
            AddHandler(source, handler, propertyName);
        }

        /// <summary>
        /// Remove property changed handler
        /// </summary>
        /// <param name="source">handler owner</param>
        /// <param name="handler">property changed handler</param>
        /// <param name="propertyName">property name monitored (optional, empty name means all properties)</param>
        public static void RemoveHandler(INotifyPropertyChanged source, PropertyChangedEventHandler handler, string propertyName = "")
        {
            // Returns null when nothing matches, and then nothing happens.
            var listener = WeakListener.GetEventInfo(source, handler, propertyName);
            if (listener != null)
                listener.Delete();
        }

        public static void RemoveHandler<TSource, TProp>(TSource source, PropertyChangedEventHandler handler, Expression<Func<TSource, TProp>> propertyGet)
            where TSource : INotifyPropertyChanged
        {
            string propertyName = ExpressionHelper.GetPropertyName(propertyGet);
            RemoveHandler(source, handler, propertyName);
        }

        /// <summary>
        /// Weak listener
        /// </summary>
        private sealed class WeakListener
        {
            /// <summary>
            /// Cleanup period in miliseconds
            /// </summary>
            private const int CleanupPeriod = 60000;

            /// <summary>
            /// Starts the endless cleanup loop once, the first time the class is used.
            /// </summary>
            static WeakListener()
            {
                _infos = new List<WeakListener>();
                CleanupDeadInfos();
            }

            /// <summary>
            /// Listener container
            /// </summary>
            private static List<WeakListener> _infos;

            #region Info

            public WeakListener(INotifyPropertyChanged source, PropertyChangedEventHandler handler, string propertyName)
            {
                EventSource = new WeakReference<INotifyPropertyChanged>(source);
                // Only the target is held weakly. A static handler has no target and keeps a null
                // reference, which counts as alive.
                HandlerTarget = handler.Target == null ? null : new WeakReference<object>(handler.Target);
                HandlerMethod = handler.GetMethodInfo();
                PropertyName = propertyName;

                // The source's event holds this listener strongly, and through it the weak links
                // only, so the handler object can still be collected.
                source.PropertyChanged += ProxyHandler;

                lock (_infos)
                    _infos.Add(this);
            }

            public readonly WeakReference<INotifyPropertyChanged> EventSource;
            public readonly WeakReference<object> HandlerTarget;
            public readonly MethodInfo HandlerMethod;
            public readonly string PropertyName;

            #endregion

            #region Lifecycle

            public void Delete()
            {
                INotifyPropertyChanged eventSource;
                // Once the source is dead its event list can no longer call back, so only removal
                // from the list is needed.
                if (EventSource.TryGetTarget(out eventSource))
                    eventSource.PropertyChanged -= ProxyHandler;

                lock (_infos)
                    _infos.Remove(this);
            }

            public static WeakListener GetEventInfo(INotifyPropertyChanged source, PropertyChangedEventHandler handler, string propertyName)
            {
                // Iterates a copy because IsEqual can call Delete, which removes items from the
                // list while the search runs. The lock is held because the cleanup loop may run on
                // another thread.
                lock (_infos)
                    return _infos.ToArray().FirstOrDefault(i => i.IsEqual(source, handler, propertyName));
            }

            #endregion

            #region Helpers

            private bool IsEqual(INotifyPropertyChanged source, PropertyChangedEventHandler handler, string propertyName)
            {
                INotifyPropertyChanged eventSource;
                object handlerTarget = null;
                if (EventSource.TryGetTarget(out eventSource) 
                    && (HandlerTarget == null || HandlerTarget.TryGetTarget(out handlerTarget)))
                {
                    // Methods are matched by the method itself, not only its name.
                    return source == eventSource 
                        && handler.Target == handlerTarget
                        && HandlerMethod == handler.GetMethodInfo()
                        && PropertyName == propertyName;
                }
                
                // unlisten since source or target died
                Delete();
                // A dead entry never matches and is removed as a side effect of the search.
                return false;
            }

            /// <summary>
            /// Check if listener is alive
            /// </summary>
            /// <returns>if both objects exist</returns>
            private bool IsAlive()
            {
                INotifyPropertyChanged eventSource;
                object handlerTarget;
                return EventSource.TryGetTarget(out eventSource)
                    && (HandlerTarget == null || HandlerTarget.TryGetTarget(out handlerTarget));
            }
            
            private bool ShouldHandle(string propertyName)
            {
                // A blank name on either side matches every property, which covers a sender that
                // raises with an empty name to mean "all changed".
                return string.IsNullOrWhiteSpace(PropertyName)
                    || string.IsNullOrWhiteSpace(propertyName)
                    || PropertyName == propertyName;
            }

            private static async void CleanupDeadInfos()
            {
                while (true)
                {
                    // Sweeps once per CleanupPeriod, 60000 ms, that is one minute.
                    await Task.Delay(CleanupPeriod);
                    
                    // delete all infos which objects already died
                    lock (_infos)
                        foreach (var info in _infos.Where(i => !i.IsAlive()).ToArray())
                            info.Delete();
                }
            }

            #endregion

            #region Handler magic

            private void ProxyHandler(object sender, PropertyChangedEventArgs args)
            {
                object target = null;
                if (HandlerTarget == null || HandlerTarget.TryGetTarget(out target))
                {
                    // filter event by property name
                    if (ShouldHandle(args.PropertyName))
                        HandlerMethod.Invoke(target, new object[] { sender, args });
                }
                else
                {
                    // remove only if target died
                    Delete();
                }
            }

            #endregion
        }
    }
}
