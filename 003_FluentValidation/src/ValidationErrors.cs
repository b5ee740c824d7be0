/*
 * Message templates filled by string.Format in the validation checks; {0} is the parameter name in
 * each, and later placeholders carry bounds or the failing value.
 */
namespace FluentValidation
{
    /// <summary>
    /// Caseless enum class for storing ValidationError magic strings.
    /// </summary>
    internal static class ValidationErrors
    {
        public const string NullOrEmptyString =
            "{0} must not be null or empty. (value: '{1}').";
        public const string NullOrBlankString =
            "{0} must not be null, empty or consist fully of white-space characters. (value: '{1}').";
        public const string NegativeNumber =
            "{0} must be positive. (value: '{1}').";
        public const string PositiveNumber =
            "{0} must be negative. (value: '{1}').";
        /// <summary>
        /// {1} gets the accepted values joined by Separator, so 1 and 3 render as [1, 3].
        /// </summary>
        public const string NotInRangeNumber =
            "{0} must be in range [{1}]. (value: '{2}').";
        public const string NotInRangeIndex =
            "{0} must be between {1} and {2} (value: '{3}').";
        public const string EmptyCollection =
            "{0} must have items.";
        /// <summary>
        /// Used when a string value is null, so the message reads (value: 'null') rather than
        /// (value: '').
        /// </summary>
        public const string Null = "null";
        public const string Separator = ", ";
    }
}
