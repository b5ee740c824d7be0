/*
 * View-model contract; Bind assigns the newly created view to View.
 */
namespace BasicMvvm
{
    public interface IViewModel
    {
        IView View { get; set; }
    }
}
