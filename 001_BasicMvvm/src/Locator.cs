using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BasicMvvm
{
    /// <summary>
    /// Static locator of instances
    /// </summary>
    public static class Locator
    {
        /// <summary>
        /// Creator container
        /// </summary>
        private static Dictionary<Type, Func<object>> _serviceCreators = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Register instance
        /// </summary>
        /// <typeparam name="T">type of instance</typeparam>
        /// <param name="implementation">instance</param>
        public static void Register<T>(object implementation)
        {
            // A second registration for the same type replaces the first, and every Get returns
            // this same object instead of building a new one.
            if (_serviceCreators.ContainsKey(typeof(T)))
                _serviceCreators[typeof(T)] = () => implementation;
            else
                _serviceCreators.Add(typeof(T), () => implementation);
        }

        /// <summary>
        /// Register factory method
        /// </summary>
        /// <typeparam name="T">type of instance</typeparam>
        /// <param name="creator">factory</param>
        public static void Register<T>(Func<T> creator) where T : class
        {
            // Unlike the instance overload, this throws ArgumentException when the type already
            // has a creator, so a factory cannot replace an earlier registration.
            _serviceCreators.Add(typeof(T), () => creator());
        }

        /// <summary>
        /// Retrieve instance
        /// </summary>
        /// <typeparam name="T">type of instance</typeparam>
        /// <returns>instance</returns>
        public static T Get<T>()
        {
            // The lookup matches on the exact requested type only; nothing registered under a base
            // type or interface is found for a derived type.
            if (_serviceCreators.ContainsKey(typeof(T)))
                return (T)_serviceCreators[typeof(T)]();

            // Reached only when nothing was registered for the type; the message gives only the
            // short type name.
            throw new ArgumentException(String.Format("No concrete implementation of {0} was registered.", typeof(T).Name));
        }
    }
}
