using System;
using System.Threading;
using BasicMvvm;
using Xunit;

// The registries, the Messenger and the weak event managers are static: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BasicMvvm.Tests
{
    /// <summary>
    /// The caller's part of BasicMvvm: runs each action at once and counts the calls.
    /// </summary>
    internal sealed class ImmediateUIService : IUIService
    {
        public int Calls { get; private set; }

        public void Execute(Action action)
        {
            Calls++;
            action();
        }

        public T Execute<T>(Func<T> func)
        {
            Calls++;
            return func();
        }

        public bool IsAppToForeground()
        {
            return true;
        }
    }

    /// <summary>
    /// A plain observable source for the binding and weak event tests.
    /// </summary>
    internal sealed class Person : ObservableObject
    {
        private string _name;
        private int _age;

        public string Name { get { return _name; } set { SetProperty(ref _name, value); } }

        public int Age { get { return _age; } set { SetProperty(ref _age, value); } }
    }

    /// <summary>
    /// The library's sweeps of dead listeners and recipients are endless async void loops, started
    /// by a type's first use; xunit waits for every async void that a test starts. A test that may
    /// be the first use calls Detach, so that a loop starts outside xunit's context.
    /// </summary>
    internal static class SweepLoops
    {
        public static void Detach()
        {
            SynchronizationContext.SetSynchronizationContext(null);
        }
    }
}
