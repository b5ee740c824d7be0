/*
 * Tests Messenger's static registry. Register subscribes a handler for one message type with an
 * optional condition, and Send delivers a message only to the handlers of its type whose condition
 * passes. Each test detaches the synchronization context first. The second test registers a
 * handler whose object becomes unreachable and checks that it receives nothing once collected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xunit;

namespace BasicMvvm.Tests
{
    public class MessengerTests
    {
        private sealed class Chat : IMessage
        {
            public int Priority { get; set; }
        }

        private sealed class Quit : IMessage { }

        private sealed class Ping : IMessage { }

        private sealed class PingCounter
        {
            /// <summary>
            /// Static so that every PingCounter, including the collected one, adds to one shared
            /// count.
            /// </summary>
            public static int Received;

            public void OnPing(Ping message)
            {
                Received++;
            }
        }

        private static readonly List<Chat> HeardStatically = new List<Chat>();

        private static void HearStatically(Chat message)
        {
            HeardStatically.Add(message);
        }

        private static bool IsUrgent(Chat message)
        {
            return message.Priority > 0;
        }

        [Fact]
        public void Send_ReachesTheRecipientsOfItsTypeWhoseConditionPasses()
        {
            SweepLoops.Detach();
            var all = new List<Chat>();
            var urgent = new List<Chat>();
            var quits = new List<Quit>();
            Messenger.Register<Chat>(m => all.Add(m));
            Messenger.Register<Chat>(m => urgent.Add(m), m => m.Priority > 0);
            Messenger.Register<Quit>(m => quits.Add(m));
            // A static method group with a static condition has no target object to collect.
            Messenger.Register<Chat>(HearStatically, IsUrgent);
            var low = new Chat();
            var high = new Chat { Priority = 1 };

            Messenger.Send(low);
            Messenger.Send(high);

            Assert.Equal(new[] { low, high }, all);
            Assert.Equal(new[] { high }, urgent);
            Assert.Equal(new[] { high }, HeardStatically);
            Assert.Empty(quits);
        }

        [Fact]
        public void Send_DropsARecipientWhoseTargetWasCollected()
        {
            SweepLoops.Detach();
            var counter = new PingCounter();
            Messenger.Register<Ping>(counter.OnPing);
            // Registering in a NoInlining method leaves this frame with no reference to the second
            // counter, so GC.Collect can reclaim it.
            RegisterShortLivedCounter();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Reset after collection so only the two Sends below are counted: one live counter
            // gives 2, while a surviving second counter would give 4.
            PingCounter.Received = 0;

            Messenger.Send(new Ping());
            Messenger.Send(new Ping());

            Assert.Equal(2, PingCounter.Received);
            // Keeps the first counter reachable up to here, so it is not collected along with the
            // short-lived one.
            GC.KeepAlive(counter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterShortLivedCounter()
        {
            Messenger.Register<Ping>(new PingCounter().OnPing);
        }
    }
}
