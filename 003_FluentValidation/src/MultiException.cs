using System;
using System.Collections.Generic;
using System.Linq;

namespace FluentValidation
{
    /// <summary>
    /// MultiException class. Inherits from Exception base class.
    /// </summary>
    public sealed class MultiException : Exception
    {
        /// <summary>
        /// Holds the list passed in, so the messages reflect whatever was collected when the
        /// exception was built.
        /// </summary>
        public IEnumerable<Exception> InnerExceptions { get; private set; }
        internal MultiException(IEnumerable<Exception> innerExceptions)
        {
            // The collection is stored as given and may be empty.
            this.InnerExceptions = innerExceptions;
        }
        /// <summary>
        /// Joins the messages of the inner exceptions, one per line.
        /// </summary>
        public override string ToString() =>
            string.Join(Environment.NewLine, InnerExceptions.Select(e => e.Message));
    }
}
