using System;
using System.ComponentModel;
using Xunit;

namespace BasicMvvm.Tests
{
    public class RelayCommandTests
    {
        private sealed class Channel : ObservableObject
        {
            private string _topic;
            private int _users;

            public string Topic { get { return _topic; } set { SetProperty(ref _topic, value); } }

            public int Users { get { return _users; } set { SetProperty(ref _users, value); } }
        }

        private static class ServerState
        {
            public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

            public static void Raise(string propertyName)
            {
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
            command.RaiseCanExecuteChanged();

            Assert.Equal("join", executed);
            Assert.True(command.CanExecute("x"));
            Assert.False(command.CanExecute(1));
            Assert.True(new RelayCommand(p => { }).CanExecute(null));
            Assert.Equal(1, raised);
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(null));
        }

        [Fact]
        public void BindConditionToProperty_ReRaisesThroughTheUIServiceOnlyForThatProperty()
        {
            SweepLoops.Detach();
            var ui = new ImmediateUIService();
            Locator.Register<IUIService>(ui);
            var channel = new Channel();
            var command = new RelayCommand(p => { }, p => !string.IsNullOrEmpty(channel.Topic));
            int raised = 0;
            command.CanExecuteChanged += (sender, e) => raised++;
            command.BindConditionToProperty(channel, c => c.Topic);

            channel.Users = 3;
            Assert.Equal(0, raised);
            channel.Topic = "news";

            Assert.Equal(1, raised);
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
