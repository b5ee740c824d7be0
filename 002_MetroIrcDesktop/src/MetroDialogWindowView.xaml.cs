/*
 * Hosts a dialog view model in a window. When the model requests closing, the window takes its
 * DialogResult and closes, and every closing attempt is first passed to the model, which may
 * cancel it.
 */
using System.ComponentModel;
using System.Windows;
using BasicMvvm.Dialogs;
using MetroControls;

namespace MetroIrc.Desktop
{
    sealed partial class MetroDialogWindowView : MetroWindow
    {
        DialogViewModel _content;

        public MetroDialogWindowView(DialogViewModel content)
        {
            _content = content;

            DataContext = _content;

            InitializeComponent();
            
            _content.RequestClose += Content_RequestClose;
            Closing += This_Closing;
        }

        void Content_RequestClose(object sender, DialogResultEventArgs e)
        {
            DialogResult = e.DialogResult;
            Close();
        }

        void This_Closing(object sender, CancelEventArgs e)
        {
            _content.BaseWindowClosing(sender, e);

            // The handler stays attached after a cancelled close, so a later request from the
            // model can still close the window.
            if (!e.Cancel)
                _content.RequestClose -= Content_RequestClose;
        }
    }
}
