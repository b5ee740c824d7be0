using System;
using System.Windows;
using BasicMvvm;

namespace MetroIrc.Desktop
{
    /// <summary>
    /// Runs code on the UI thread through the WPF application's dispatcher.
    /// </summary>
    internal sealed class UIService : IUIService
    {
        public void Execute(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        public T Execute<T>(Func<T> func)
        {
            return Application.Current.Dispatcher.Invoke(func);
        }

        public bool IsAppToForeground()
        {
            return Execute(() => Application.Current.MainWindow != null && Application.Current.MainWindow.IsActive);
        }
    }
}
