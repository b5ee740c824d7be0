// Stand-in for the MetroControls assembly, a control library of its maker that can't be had:
// a plain WPF window, without the metro styling, so that the dialog window markup builds and shows.
using System.Windows;

namespace MetroControls
{
    public class MetroWindow : Window
    {
    }
}
