using System;
using BasicMvvm.Dialogs;

namespace MetroIrc.Desktop
{
    /// <summary>
    /// Shows dialog view models in a modal MetroDialogWindowView.
    /// </summary>
    internal sealed class DialogService : IDialogService
    {
        public bool? ShowDialog<TDialogViewModel>(TDialogViewModel viewModel) where TDialogViewModel : DialogViewModel
        {
            // WPF reports a window closed without an answer as false; the contract wants null then.
            bool answered = false;
            EventHandler<DialogResultEventArgs> onAnswer = (sender, e) => answered = true;
            viewModel.RequestClose += onAnswer;
            bool? result = new MetroDialogWindowView(viewModel).ShowDialog();
            viewModel.RequestClose -= onAnswer;

            return answered ? result : null;
        }

        public bool? ShowMessageBox(string title, string text, AvailableDialogButtons buttons)
        {
            return ShowDialog(new DialogBoxViewModel(title, text, buttons));
        }

        public string ShowInputBox(string displayText)
        {
            var viewModel = new InputBoxViewModel(displayText);
            return ShowDialog(viewModel) == true ? viewModel.InputText : null;
        }
    }
}
