/*
 * Declares the dialog contract: show a typed dialog view model, show a message box with one preset
 * button set, or ask for text input.
 */
namespace BasicMvvm.Dialogs
{
    public interface IDialogService
    {
        bool? ShowDialog<TDialogViewModel>(TDialogViewModel viewModel) where TDialogViewModel : DialogViewModel;
        bool? ShowMessageBox(string title, string text, AvailableDialogButtons buttons);
        string ShowInputBox(string displayText);
    }

    public enum AvailableDialogButtons
    {
         Ok,
         OkCancel,
         YesNo
    }

    public enum DialogButton
    {
        Ok,
        Cancel,
        Yes,
        No
    }
}
