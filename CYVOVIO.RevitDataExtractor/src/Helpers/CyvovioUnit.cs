using CYVOVIO.RevitDataExtractor.Providers;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	/// <summary>
	/// Represents a value along with its associated unit specification. <br />
	/// Value will always be represented in the units set by the IConversionMapper in use <br />
	/// Returned as a "CyvovioUnit" from api and needs to be formatted in order to reflect user's szun, munit, lunit.
	/// </summary>
	public class CyvovioUnit
	{
		/// <summary>
		/// Creates a new instance of <see cref="CyvovioUnit"/> with the specified specification and value.
		/// </summary>
		/// <param name="spec">The specification of the unit.</param>
		/// <param name="value">The value associated with the unit.</param>
		/// <returns>A new instance of <see cref="CyvovioUnit"/>.</returns>
		public static CyvovioUnit Create(CyvovioSpec spec, double value) => new CyvovioUnit() { Spec = spec.ToString(), Value = value };

		/// <summary>
		/// Gets or sets the numerical value associated with this instance.
		/// </summary>
		public double Value { get; set; }

		/// <summary>
		/// Gets or sets the specification of unit associated with this instance.
		/// </summary>
		public string? Spec { get; set; }
	}
}
