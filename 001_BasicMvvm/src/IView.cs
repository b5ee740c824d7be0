/*
 * Minimal view contract; Bind stores the view model in DataContext.
 */
namespace BasicMvvm
{
    public interface IView
    {
        object DataContext { get; set; }
    }
}
