/*
 * Tests the dialog view models by subscribing to RequestClose and running their commands. Results
 * records each close request's DialogResult in order, so one list assertion checks both which
 * commands closed the dialog and in what order. The input box test detaches the synchronization
 * context and registers an immediate UI service with Locator before it builds the view model.
 */
using System.Collections.Generic;
using BasicMvvm.Dialogs;
using Xunit;

namespace BasicMvvm.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// The handler is attached before any command runs, and the live list is returned, so later
        /// Execute calls append to it.
        /// </summary>
        private static List<bool> Results(DialogViewModel dialog)
        {
            var results = new List<bool>();
            dialog.RequestClose += (sender, e) => results.Add(e.DialogResult);
            return results;
        }

        [Fact]
        public void DialogBox_CommandsRequestCloseWithTrueAndFalse()
        {
            var dialog = new DialogBoxViewModel("Quit", "Leave the server?", AvailableDialogButtons.YesNo);
            var results = Results(dialog);

            // Positive runs first and negative second, which gives the expected order true, false
            // below.
            dialog.PositiveCommand.Execute(null);
            dialog.NegativeCommand.Execute(null);

            Assert.Equal(new[] { true, false }, results);
            Assert.Equal("Quit", dialog.Title);
            Assert.Equal("Leave the server?", dialog.Text);
        }

        [Fact]
        public void DialogBox_TakesItsButtonsFromTheAvailableButtons()
        {
            var yesNo = new DialogBoxViewModel("t", "x", AvailableDialogButtons.YesNo);
            var okCancel = new DialogBoxViewModel("t", "x", AvailableDialogButtons.OkCancel);
            var ok = new DialogBoxViewModel("t", "x", AvailableDialogButtons.Ok);

            Assert.Equal((DialogButton.Yes, DialogButton.No, true), (yesNo.PositiveButton, yesNo.NegativeButton, yesNo.ShowNegativeButton));
            Assert.Equal((DialogButton.Ok, DialogButton.Cancel, true), (okCancel.PositiveButton, okCancel.NegativeButton, okCancel.ShowNegativeButton));
            // With Ok alone the negative button still reports Cancel, but ShowNegativeButton is
            // false, so only the flag tells a view to hide it.
            Assert.Equal((DialogButton.Ok, DialogButton.Cancel, false), (ok.PositiveButton, ok.NegativeButton, ok.ShowNegativeButton));
        }

        [Fact]
        public void InputBox_OkCanRunOnlyWhileTheTextIsNotBlank()
        {
            SweepLoops.Detach();
            Locator.Register<IUIService>(new ImmediateUIService());
            var input = new InputBoxViewModel("Nickname:");
            var results = Results(input);
            var ok = input.OkCommand;
            int changed = 0;
            // The expected count of 2 equals the two InputText assignments, so a raise follows
            // each one, including the change from null to blank that leaves CanExecute false.
            ok.CanExecuteChanged += (sender, e) => changed++;

            Assert.False(ok.CanExecute(null));
            // Whitespace-only text counts as blank, so OK stays disabled.
            input.InputText = "  ";
            Assert.False(ok.CanExecute(null));
            input.InputText = "ann";
            Assert.True(ok.CanExecute(null));
            ok.Execute(null);
            input.CancelCommand.Execute(null);

            Assert.Equal(2, changed);
            Assert.Equal(new[] { true, false }, results);
            Assert.Equal("Nickname:", input.DisplayText);
        }
    }
}
