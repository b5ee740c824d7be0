/*
 * Treats null and empty or whitespace-only strings as missing; any other value passes, and the
 * container is ignored.
 */
namespace BasicMvvm.Validation
{
    public class RequiredAttribute : ValidationAttribute
    {
        public override bool IsValid(object container, object value)
        {
            if (value is string)
            {
                return !string.IsNullOrWhiteSpace(value.ToString());
            }
            return value != null;
        }
    }
}
