/*
 * Returns the member name in a lambda's body, e.g. "Title" for x => x.Title; any other kind of
 * body makes the cast throw.
 */
using System;
using System.Linq.Expressions;

namespace BasicMvvm
{
    public static class ExpressionHelper
    {
        public static string GetPropertyName<TSource, TProp>(Expression<Func<TSource, TProp>> expr)
        {
            return ((MemberExpression)expr.Body).Member.Name;
        }
    }
}
