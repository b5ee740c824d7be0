/*
 * Loads the XAML markup for a user control used as a BasicMvvm view.
 */
using System.Windows.Controls;

namespace MetroIrc.Desktop
{
    internal sealed partial class InputBoxView : UserControl, BasicMvvm.IView
    {
        public InputBoxView()
        {
            InitializeComponent();
        }
    }
}
