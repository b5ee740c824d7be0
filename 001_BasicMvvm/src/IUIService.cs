/*
 * Declares running actions or value-returning functions and checking foreground state.
 */
using System;

namespace BasicMvvm
{
    public interface IUIService
    {
        void Execute(Action action);

        T Execute<T>(Func<T> func);

        bool IsAppToForeground();
    }
}
