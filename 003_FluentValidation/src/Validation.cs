using System;
using System.Collections.Generic;
using System.Linq;

namespace FluentValidation
{
    /// <summary>
    /// A pre-validation invariant checker for input arguments to a method.
    /// </summary>
    /// <remarks>
    /// For methods with input arguments, it is useful to validate the
    /// arguments before hand rather than pollute the body with validation
    /// converns. This class starts with invariant checks against a provided
    /// value and accumulates exceptions that can be thrown on demand.
    /// </remarks>
    /// <example>
    /// <code>
    /// var validation = Validation.Begin()
    ///         .IsNotNull(command, "command")
    ///         .IsIndexInRange(command.PartnerId, "command.PartnerId", 0, int.MaxValue)
    ///         .IsNeitherNullNorEmpty(command.GroupId, "command.GroupId")
    ///         .Check();
    /// </code>
    /// </example>
    public sealed class Validation
    {
        /// <summary>
        /// Only reached through AddException, so a non-null Validation always holds at least one
        /// exception.
        /// </summary>
        internal List<Exception> Exceptions { get; private set; }
        internal Validation()
        {
            // Capacity of one fits the common case of a single failed check, which Check rethrows
            // as it is.
            this.Exceptions = new List<Exception>(1); //cheaper space-wise, assign only if needed.
        }

        /// <summary>
        /// Starting point for a fluent pre-validation call-chain.
        /// </summary>
        /// <returns>null, to start a chain of validation code.</returns>
        public static Validation Begin()  
        {
            // A null state means no failures yet; AddException creates the instance on the first
            // failure, so a chain with no failures never allocates.
            return null;
        }
    }

    /// <summary>
    /// ValidationException class. Inherits from Exception base class.
    /// </summary>
    /// <remarks>
    /// A message from the aggregated validation exceptions is passed to the
    /// message of this Exception's message.  One inner exceptions are attached.
    /// </remarks>
    public sealed class ValidationException : Exception
    {
        /// <summary>
        /// The message joins every collected message and the inner exception is a MultiException
        /// holding them all.
        /// </summary>
        internal ValidationException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// Invariant checking extensions methods for the initial validation state.
    /// </summary>
    /// <remarks>
    /// Each extension method will accumulate messages for the response Exception.
    /// Exceptions are ONLY to discover bugs, never for consumer communication.
    /// </remarks>
    public static class ValidationExtensions
    {
        /// <summary>
        /// Non-nullity check.
        /// </summary>
        /// <remarks>
        /// T is constrained to reference types.
        /// </remarks>
        /// <param name="validation"></param>
        /// <param name="value"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static Validation IsNotNull<T>(
            this Validation validation,
            T value,
            string paramName) where T : class
        {
            // Only reference types reach here, so comparing with null is the whole check.
            if (value == null)
            {
                // AddException also accepts a null validation, so this works as the first link of
                // a chain.
                return validation.AddException(new ArgumentNullException(paramName));
            }            
            return validation;
        }

        /// <summary>
        /// Simple NullOrEmpty check.
        /// </summary>
        /// <remarks>
        /// Checks a string that is not null or empty.
        /// </remarks>
        /// <param name="validation"></param>
        /// <param name="value"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static Validation IsNeitherNullNorEmpty(
            this Validation validation,
            string value,
            string paramName)
        {
            // A whitespace-only string such as " " passes this check; IsNeitherNullNorWhitespace
            // rejects it.
            if (string.IsNullOrEmpty(value))
            {
                // A null value is shown as the word null so the message can tell it apart from an
                // empty string.
                var message =
                    string.Format(
                        ValidationErrors.NullOrEmptyString,
                        paramName,
                        value ?? ValidationErrors.Null);
                return validation.AddException(new ArgumentException(message, paramName));
            }
            return validation;
        }

        /// <summary>
        /// Not just NullOrEmpty, but NullOrBlank
        /// </summary>
        /// <remarks>
        /// A string is blank when Char.IsWhiteSpace() runs successfully on all chars.
        /// </remarks>
        /// <param name="validation"></param>
        /// <param name="value"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static Validation IsNeitherNullNorWhitespace(
            this Validation validation,
            string value,
            string paramName)
        {
            // Catches null, "" and strings made only of white-space, such as a tab and a space.
            if (String.IsNullOrWhiteSpace(value))
            {
                var message =
                    string.Format(
                        ValidationErrors.NullOrBlankString,
                        paramName,
                        value ?? ValidationErrors.Null);
                return validation.AddException(new ArgumentException(message, paramName));
            }
            return validation;
        }

        /// <summary>
        /// Positiveness [0,+INF) check.
        /// </summary>
        /// <param name="validation"></param>
        /// <param name="value"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static Validation IsPositive(
            this Validation validation,
            long value,
            string paramName)
        {
            // Zero passes, so this accepts [0, +INF) and not strictly positive values.
            if (value < 0)
            {
                var message =
                    string.Format(
                        ValidationErrors.NegativeNumber,
                        paramName,
                        value);
                return validation.AddException(new ArgumentOutOfRangeException(paramName, message));
            }
            return validation;
        }

        /// <summary>
        /// Negativeness (-INF,0] check.
        /// </summary>
        /// <param name="validation"></param>
        /// <param name="value"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static Validation IsNegative(
            this Validation validation,
            long value,
            string paramName)
        {
            // Zero passes here as well, so a zero value satisfies both IsPositive and IsNegative.
            if (value > 0)
            {
                var message =
                    string.Format(
                        ValidationErrors.PositiveNumber,
                        paramName,
                        value);
                return validation.AddException(new ArgumentOutOfRangeException(paramName, message));
            }
            return validation;
        }

        /// <summary>
        /// Sometimes negative, positive and zero specifically are accepted values.
        /// </summary>
        /// <param name="validation"></param>
        /// <param name="value"></param>
        /// <param name="paramName"></param>
        /// <param name="acceptedValues"></param>
        /// <returns></returns>
        public static Validation IsInRange(
            this Validation validation,
            long value,
            string paramName,
            long[] acceptedValues)
        {
            // A null acceptedValues array throws at once rather than being collected; an empty
            // array rejects every value.
            if (acceptedValues.Contains(value)) return validation;

            // For accepted values 1, 2 and 3 the message shows "[1, 2, 3]".
            var bounds = string.Join(ValidationErrors.Separator, acceptedValues);
            var message =
                    string.Format(
                        ValidationErrors.NotInRangeNumber,
                        paramName,
                        bounds,
                        value);
             return validation.AddException(new ArgumentException(message, paramName));
        }

        /// <summary>
        /// Check that the value falls in an inature range set [min, max].
        /// </summary>
        /// <remarks>
        /// This method takes integer style indexes to aviod issue with inline
        /// querying of values, i.e. (myValue - 1) as a method parameter, and
        /// to avoid using a range object or array object that also wouldn't
        /// enforce a valid ArrayIndex range (0, ArrayLength).
        /// </remarks>
        /// <param name="validation"></param>
        /// <param name="value"></param>
        /// <param name="paramName"></param>
        /// <param name="inclusiveMin"></param>
        /// <param name="inclusiveMax"></param>
        /// <returns></returns>
        public static Validation IsIndexInRange(
            this Validation validation,
            long value,
            string paramName,
            long inclusiveMin,
            long inclusiveMax)
        {
            // Both ends are inclusive: with min 0 and max 9, the values 0 and 9 pass and 10 fails.
            // If min is greater than max, every value fails.
            if (inclusiveMin <= value && value <= inclusiveMax) return validation;

            var message =
                    string.Format(
                        ValidationErrors.NotInRangeIndex,
                        paramName,
                        inclusiveMin,
                        inclusiveMax,
                        value);
            // The message is passed as the second argument because ArgumentOutOfRangeException
            // takes the parameter name first.
            return validation.AddException(new ArgumentOutOfRangeException(paramName, message));
        }

        /// <summary>
        /// Check that the IEnumerable type is not empty
        /// </summary>
        /// <param name="validation"></param>
        /// <param name="collection"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static Validation HasItems<T>(
            this Validation validation,
            IEnumerable<T> collection,
            string paramName)
        {
            // A null collection throws at once instead of being collected. Any() stops at the
            // first item, so a lazy sequence is enumerated only that far.
            if (collection.Any()) return validation;

            var message = string.Format(ValidationErrors.EmptyCollection, paramName);
            return validation.AddException(new ArgumentException(message, paramName));
        }

        /// <summary>
        /// Aggregate exceptions to throw.
        /// </summary>
        /// <remarks>
        /// Any invalid state discovered during a pre-validation step will be
        /// thrown with this terminating method.  A single exception is thrown
        /// as it is; several are thrown aggregated as a ValidationException.
        /// </remarks>
        /// <param name="validation"></param>
        /// <returns></returns>
        public static Validation Check(this Validation validation)
        {
            // Null means no check added an exception, so there is nothing to throw and the chain
            // ends with null.
            if (validation == null) return validation;

            // A single failure is rethrown as is, so callers can catch its own type such as
            // ArgumentNullException.
            if (validation.Exceptions.Count == 1)
                throw validation.Exceptions.First();

            // Two or more failures are wrapped together so every message reaches the caller in one
            // throw.
            var exception = new MultiException(validation.Exceptions);
            throw new ValidationException(exception.ToString(), exception);
        }

        /// <summary>
        /// Haskell-ian monadic add operator for the passed validation monad.
        /// </summary>
        /// <param name="validation"></param>
        /// <param name="ex"></param>
        /// <returns>Returns a valid Validation or a created blank one.</returns>
        private static Validation AddException(this Validation validation, Exception ex)
        {
            // The first failure in a chain turns the null start state into a real instance; later
            // failures add to that same instance.
            var val = validation ?? new Validation();
            val.Exceptions.Add(ex);
            return val;
        }
    }
}
