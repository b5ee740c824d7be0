/*
 * Forwards subscriptions to a collection's CollectionChanged event to the generic
 * WeakEventManager, fixing its type arguments and event name so callers pass only the source and
 * the handler.
 */
using System.Collections.Specialized;

namespace BasicMvvm
{
    public static class CollectionChangedEventManager
    {
        /// <summary>
        /// Passed as the event name in both the add and the remove call, so both name the same
        /// event.
        /// </summary>
        private const string EventName = "CollectionChanged";

        public static void AddHandler(INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs, NotifyCollectionChangedEventHandler>.
                AddHandler(source, EventName, handler);
        }

        public static void RemoveHandler(INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs, NotifyCollectionChangedEventHandler>.
                RemoveHandler(source, EventName, handler);
        }
    }
}
