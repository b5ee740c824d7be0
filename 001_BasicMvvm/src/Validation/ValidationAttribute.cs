/*
 * Subclasses judge a value and its container; by default a check depends on no other properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BasicMvvm.Validation
{
    public abstract class ValidationAttribute : Attribute
    {
        public abstract bool IsValid(object container, object value);

        public virtual IEnumerable<string> PropertyDependencies
        {
            get { return Enumerable.Empty<string>(); }
        }
    }
}
