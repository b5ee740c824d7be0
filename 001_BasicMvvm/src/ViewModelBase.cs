/*
 * Combines ObservableObject with the View property that Bind fills in.
 */
namespace BasicMvvm
{
    public class ViewModelBase : ObservableObject, IViewModel
    {
        public IView View { get; set; }
    }
}
