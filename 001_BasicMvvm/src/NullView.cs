/*
 * Behaviorless view that only holds DataContext, satisfying IView where needed.
 */
namespace BasicMvvm
{
    public sealed class NullView : IView
    {
        public object DataContext { get; set; }
    }
}
