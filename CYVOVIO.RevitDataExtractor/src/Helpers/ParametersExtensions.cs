/*
 * Turns integer-valued Revit parameters into booleans or enum descriptions.
 */
using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public static class ParametersExtensions
	{
		public static bool? IntToBool(this Parameter parameter)
		{
			// Zero maps to false and any other integer to true; a missing or unset parameter gives
			// null.
			return parameter == null || !parameter.HasValue ? null : Convert.ToBoolean(parameter.AsInteger());
		}

		public static ParameterEnumData? ParameterData<T>(this Parameter parameter)
		{
			if (parameter == null) return null;

			// An integer with no named enum member yields its digits as the Label.
			T enumValue = (T)Enum.ToObject(typeof(T), parameter.AsInteger());

			return new ParameterEnumData()
			{
				Id = parameter.AsInteger(),
				Label = enumValue.ToString(),
				Name = parameter.AsValueString()
			};
		}
	}

	public class ParameterEnumData
	{
		public long? Id { get; set; }
		public string? Label { get; set; }
		public string? Name { get; set; }
	}
}
