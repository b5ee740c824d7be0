/*
 * Tests RelayCommand. Execute passes its parameter to the action, CanExecute asks the optional
 * condition and is true without one, and RaiseCanExecuteChanged raises CanExecuteChanged.
 * BindConditionToProperty re-raises CanExecuteChanged through the IUIService registered with
 * Locator when the named property of an observable object changes, or when a type's static
 * StaticPropertyChanged event fires.
 */
using System;
using System.ComponentModel;
using Xunit;

namespace BasicMvvm.Tests
{
    public class RelayCommandTests
    {
        private static class ServerState
        {
            public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

            public static void Raise(string propertyName)
            {
                // Invoked without a null check, so it needs the subscription that
                // BindConditionToProperty makes first.
                StaticPropertyChanged(null, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Fact]
        public void Command_RunsItsActionAndAsksItsCondition()
        {
            object executed = null;
            var command = new RelayCommand(p => executed = p, p => p is string);
            int raised = 0;
            command.CanExecuteChanged += (sender, e) => raised++;

            command.Execute("join");
            // Execute raises nothing, so only this explicit raise counts and raised ends at 1.
            command.RaiseCanExecuteChanged();

            Assert.Equal("join", executed);
            Assert.True(command.CanExecute("x"));
            Assert.False(command.CanExecute(1));
            Assert.True(new RelayCommand(p => { }).CanExecute(null));
            Assert.Equal(1, raised);
            // The action is required; the condition may be left out, as the command on the line
            // above shows.
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(null));
        }

        [Fact]
        public void BindConditionToProperty_ReRaisesThroughTheUIServiceOnlyForThatProperty()
        {
            SweepLoops.Detach();
            var ui = new ImmediateUIService();
            Locator.Register<IUIService>(ui);
            var person = new Person();
            var command = new RelayCommand(p => { }, p => !string.IsNullOrEmpty(person.Name));
            int raised = 0;
            command.CanExecuteChanged += (sender, e) => raised++;
            command.BindConditionToProperty(person, p => p.Name);

            // Age is not the bound property, so there is no raise and no UI service call.
            person.Age = 30;
            Assert.Equal(0, raised);
            person.Name = "Ann";

            Assert.Equal(1, raised);
            // The raise reached the handler through the UI service: one call for one change.
            Assert.Equal(1, ui.Calls);
            Assert.True(command.CanExecute(null));
        }

        [Fact]
        public void BindConditionToProperty_OnAType_ReRaisesOnItsStaticPropertyChanged()
        {
            SweepLoops.Detach();
            var ui = new ImmediateUIService();
            Locator.Register<IUIService>(ui);
            var command = new RelayCommand(p => { });
            int raised = 0;
            command.CanExecuteChanged += (sender, e) => raised++;
            command.BindConditionToProperty(typeof(ServerState));

            ServerState.Raise("Connected");

            Assert.Equal(1, raised);
            Assert.Equal(1, ui.Calls);
        }
    }
}
