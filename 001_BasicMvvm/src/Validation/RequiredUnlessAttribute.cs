using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BasicMvvm.Validation
{
	/// <summary>
	/// A required attribute that only validates the value when a specified property is false.
	/// </summary>
	public sealed class RequiredUnlessAttribute : RequiredAttribute
	{
		/// <summary>
		/// Gets the name of the property on which to base the value of the condition.
		/// </summary>
		public string PropertyName { get; private set; }

		/// <summary>
		/// Gets an enumerable of the property names on which this validation rule depends.
		/// </summary>
		public override IEnumerable< string > PropertyDependencies
		{
			get
			{
				// Exposes the controlling property so validation can re-run this rule when that
				// property changes, not only when the decorated value does.
				yield return PropertyName;
			}
		}

		/// <summary>
		/// Creates a new instance of <see cref="RequiredUnlessAttribute"/>.
		/// </summary>
		/// <param name="propertyName">
		/// The name of a property on the container, which will determine whether the value is required for validation.
		/// </param>
		public RequiredUnlessAttribute( string propertyName )
		{
			PropertyName = propertyName;
		}

		/// <summary>
		/// Determines whether the specified value of the object is valid.
		/// </summary>
		/// <param name="container">The container on which this rule depends.</param>
		/// <param name="value">The value of the specified validation object on which the <see cref="BasicMvvm.Validation.RequiredUnlessAttribute" /> is declared.</param>
		/// <returns>
		/// true if the value is valid; otherwise false
		/// </returns>
		public override bool IsValid( object container, object value )
		{
			// The named property must be a property of the container's runtime type or of its
			// base types and return a bool; a misspelled or non-bool property makes this line
			// throw instead of reporting invalid.
			bool result = (bool) container
				.GetType()
				.GetRuntimeProperties()
				.First( p => p.Name == PropertyName )
				.GetValue( container );
			// Inverse of RequiredIf: when the condition is true the value is accepted
			// unconditionally, and the required check applies only when it is false.
			return result || base.IsValid( container, value );
		}
	}
}
