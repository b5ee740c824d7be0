/*
 * Tests the weak event managers: PropertyChangedEventManager, CollectionChangedEventManager,
 * WeakEventManager for an instance event named by string, and StaticWeakEventManager for a type's
 * static event. Each test subscribes Listener methods and static methods, raises the events,
 * removes the handlers and raises again, so each list holds only what was heard before removal.
 * The last test checks that subscriptions through these managers do not keep their listeners
 * alive, and that raising the events afterwards does not throw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xunit;

namespace BasicMvvm.Tests
{
    public class WeakEventTests
    {
        private sealed class Connection
        {
            /// <summary>
            /// Raised with the connection as sender, so listeners record the type name
            /// "Connection".
            /// </summary>
            public event EventHandler<EventArgs> Lost;

            public void Lose()
            {
                Lost?.Invoke(this, EventArgs.Empty);
            }
        }

        private static class Clock
        {
            /// <summary>
            /// A static event raised with a null sender, which the handlers record as "static".
            /// </summary>
            public static event EventHandler<EventArgs> Tick;

            public static void Raise()
            {
                Tick?.Invoke(null, EventArgs.Empty);
            }
        }

        private sealed class Listener
        {
            public readonly List<string> Heard = new List<string>();

            public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                Heard.Add(e.PropertyName);
            }

            public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                Heard.Add(e.Action.ToString());
            }

            public void OnEvent(object sender, EventArgs e)
            {
                // The sender's type name tells the instance event from the static one within one
                // shared list.
                Heard.Add(sender == null ? "static" : sender.GetType().Name);
            }
        }

        /// <summary>
        /// Shared by both HearStatically overloads and by the tests, so each test clears it after
        /// subscribing.
        /// </summary>
        private static readonly List<string> HeardStatically = new List<string>();

        private static void HearStatically(object sender, PropertyChangedEventArgs e)
        {
            HeardStatically.Add(e.PropertyName);
        }

        /// <summary>
        /// The overload matching EventHandler&lt;EventArgs&gt;, used with the named and static
        /// event managers.
        /// </summary>
        private static void HearStatically(object sender, EventArgs e)
        {
            HeardStatically.Add(sender == null ? "static" : sender.GetType().Name);
        }

        [Fact]
        public void PropertyChangedEventManager_CallsHandlersForTheirPropertyUntilRemoved()
        {
            SweepLoops.Detach();
            var person = new Person();
            var byName = new Listener();
            var byLambda = new Listener();
            var all = new Listener();
            // Three filter forms follow: a property name string, a lambda selecting the property,
            // and no name, which hears every property.
            PropertyChangedEventManager.AddHandler(person, byName.OnPropertyChanged, nameof(Person.Name));
            PropertyChangedEventManager.AddHandler(person, byLambda.OnPropertyChanged, p => p.Age);
            PropertyChangedEventManager.AddHandler(person, all.OnPropertyChanged);
            // A static handler has no target object; the manager still delivers to it and removes
            // it.
            PropertyChangedEventManager.AddHandler(person, HearStatically, p => p.Age);
            HeardStatically.Clear();

            person.Name = "Ann";
            person.Age = 30;
            // Removal uses the same form and name as the subscription; afterwards only the
            // unfiltered handler hears "Bob" and 31.
            PropertyChangedEventManager.RemoveHandler(person, byName.OnPropertyChanged, nameof(Person.Name));
            PropertyChangedEventManager.RemoveHandler(person, byLambda.OnPropertyChanged, p => p.Age);
            PropertyChangedEventManager.RemoveHandler(person, HearStatically, p => p.Age);
            person.Name = "Bob";
            person.Age = 31;

            Assert.Equal(new[] { "Name" }, byName.Heard);
            Assert.Equal(new[] { "Age" }, byLambda.Heard);
            // The unfiltered listener hears all four changes, before and after the removals.
            Assert.Equal(new[] { "Name", "Age", "Name", "Age" }, all.Heard);
            Assert.Equal(new[] { "Age" }, HeardStatically);
        }

        [Fact]
        public void NamedEventManagers_CallHandlersUntilRemoved()
        {
            SweepLoops.Detach();
            var items = new ObservableCollection<int>();
            var connection = new Connection();
            var listener = new Listener();
            CollectionChangedEventManager.AddHandler(items, listener.OnCollectionChanged);
            // The event is named by string and looked up on Connection; an unknown name throws, as
            // the next test shows.
            WeakEventManager<Connection, EventArgs>.AddHandler(connection, nameof(Connection.Lost), listener.OnEvent);
            StaticWeakEventManager<EventArgs>.AddHandler(typeof(Clock), nameof(Clock.Tick), listener.OnEvent);
            WeakEventManager<Connection, EventArgs>.AddHandler(connection, nameof(Connection.Lost), HearStatically);
            StaticWeakEventManager<EventArgs>.AddHandler(typeof(Clock), nameof(Clock.Tick), HearStatically);
            HeardStatically.Clear();

            // Each source fires once before the removals and once after; only the first round
            // reaches the handlers.
            items.Add(1);
            connection.Lose();
            Clock.Raise();
            CollectionChangedEventManager.RemoveHandler(items, listener.OnCollectionChanged);
            WeakEventManager<Connection, EventArgs>.RemoveHandler(connection, nameof(Connection.Lost), listener.OnEvent);
            StaticWeakEventManager<EventArgs>.RemoveHandler(typeof(Clock), nameof(Clock.Tick), listener.OnEvent);
            WeakEventManager<Connection, EventArgs>.RemoveHandler(connection, nameof(Connection.Lost), HearStatically);
            StaticWeakEventManager<EventArgs>.RemoveHandler(typeof(Clock), nameof(Clock.Tick), HearStatically);
            items.Add(2);
            connection.Lose();
            Clock.Raise();

            // "Add" is the collection action, "Connection" the sender's type, and "static" the
            // null sender of Clock.Tick.
            Assert.Equal(new[] { "Add", nameof(Connection), "static" }, listener.Heard);
            Assert.Equal(new[] { nameof(Connection), "static" }, HeardStatically);
        }

        [Fact]
        public void NamedEventManagers_RejectAnUnknownEventName()
        {
            SweepLoops.Detach();
            var listener = new Listener();
            // "Found" is not an event of Connection and "Tock" is not one of Clock, so AddHandler
            // throws when subscribing.
            Assert.Throws<ArgumentException>(() =>
                WeakEventManager<Connection, EventArgs>.AddHandler(new Connection(), "Found", listener.OnEvent));
            Assert.Throws<ArgumentException>(() =>
                StaticWeakEventManager<EventArgs>.AddHandler(typeof(Clock), "Tock", listener.OnEvent));
        }

        [Fact]
        public void Subscriptions_DoNotKeepTheirTargetAlive()
        {
            SweepLoops.Detach();
            var person = new Person();
            var connection = new Connection();
            // The listeners are created in a NoInlining method, so this frame holds only weak
            // references to them.
            var listeners = SubscribeShortLivedListeners(person, connection);

            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Each listener must be collected even though its handler is still subscribed.
            foreach (var listener in listeners)
                Assert.False(listener.TryGetTarget(out _));
            // Raising each event after its listener is gone must not throw; nothing else is
            // asserted.
            person.Name = "Ann";
            connection.Lose();
            Clock.Raise();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference<Listener>[] SubscribeShortLivedListeners(Person person, Connection connection)
        {
            var forProperty = new Listener();
            var forEvent = new Listener();
            var forStaticEvent = new Listener();
            // No RemoveHandler follows, so these subscriptions are still registered when the
            // method returns.
            PropertyChangedEventManager.AddHandler(person, forProperty.OnPropertyChanged);
            WeakEventManager<Connection, EventArgs>.AddHandler(connection, nameof(Connection.Lost), forEvent.OnEvent);
            StaticWeakEventManager<EventArgs>.AddHandler(typeof(Clock), nameof(Clock.Tick), forStaticEvent.OnEvent);
            return new[]
            {
                new WeakReference<Listener>(forProperty),
                new WeakReference<Listener>(forEvent),
                new WeakReference<Listener>(forStaticEvent)
            };
        }
    }
}
