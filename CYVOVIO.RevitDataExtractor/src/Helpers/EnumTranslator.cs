using System.Reflection;
using System.Runtime.Serialization;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public static class EnumTranslator
	{
		/// <summary>
		/// Retrieves the EnumMemberAttribute value of an enum even if no value is specified.
		/// </summary>
		/// <param name="value">Enum value.</param>
		public static string? GetEnumMemberValue<T>(this T value)
			where T : Enum
		{
			// Matches the declared member by name, so a combined flag value or an undefined number
			// returns null.
			var member = typeof(T).GetTypeInfo()
				.DeclaredMembers
				.SingleOrDefault(x => x.Name == value.ToString());

			if (member == null)
				return null;

			var attr = member.GetCustomAttribute<EnumMemberAttribute>(false);

			// Returns null when the member has no EnumMemberAttribute.
			return attr == null ? null : attr.Value;
		}
	}
}
