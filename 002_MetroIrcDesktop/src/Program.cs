using System;
using System.Windows;
using BasicMvvm;
using BasicMvvm.Dialogs;

namespace MetroIrc.Desktop
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // The dialogs run their own modal loops, so the application is never Run and is ended
            // only explicitly, when Main returns.
            new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            Locator.Register<IUIService>(new UIService());
            Locator.Register<IDialogService>(new DialogService());

            var dialogs = Locator.Get<IDialogService>();
            string nickname = dialogs.ShowInputBox("Nickname:");
            dialogs.ShowMessageBox("MetroIrc",
                nickname == null ? "No nickname was entered." : "Your nickname is " + nickname + ".",
                AvailableDialogButtons.Ok);
        }
    }
}
