/*
 * Turns Revit parameters into plain records for export: parameter values, definition and
 * shared-parameter descriptions, and a per-document list of elements that carry shared parameters.
 * Every value passes through GetValueFromSharedParam, which branches on storage type and, for
 * doubles, hands the definition and raw number to the IConversionMapper given at construction.
 * GetParameterValue wraps that string with the id, HasValue and display text, and both
 * GetOrderedParameters and the shared-parameter dictionary build on it. Values that need a unit
 * attached go through the mapper's ConvertToCyvovioUnit instead. The mapper is the only state the
 * class holds.
 */
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.Providers;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public class ParameterHelper : IParameterHelper
	{
		private readonly IConversionMapper _conversionMapper;

		/// <summary>
		/// Keeps the element's own parameter order, turning each parameter into a ParameterValue
		/// through GetParameterValue.
		/// </summary>
		public List<ParameterValue> GetOrderedParameters(Element element)
		{
			return element.GetOrderedParameters().Select(GetParameterValue).ToList();
		}

		public ParameterHelper(IConversionMapper conversionMapper)
		{
			_conversionMapper = conversionMapper;
		}

		/// <summary>
		/// The built-in enum is turned into its ForgeTypeId first, because the lookup is made by
		/// type id.
		/// </summary>
		public Parameter GetParameter(BuiltInParameter param, Element element)
		{
			var paramTypeId = ParameterUtils.GetParameterTypeId(param);

			return element.GetParameter(paramTypeId);
		}

		/// <summary>
		/// Shared parameter keys are "p_" plus the parameter GUID; a key already present on the
		/// element throws.
		/// </summary>
		public void AddSharedParametersFromRevitElementToElement(Element revitElement, DataExtractions.Element element)
		{
			foreach (var sharedParam in GetAllSharedParameters(revitElement))
			{
				element.Values.Add(sharedParam.Key, sharedParam.Value);
			}
		}

		/// <summary>
		/// Every shared parameter is included, even one without a value, whose entry is then an
		/// empty string; two parameters with the same GUID would throw at Add.
		/// </summary>
		private Dictionary<string, object> GetAllSharedParameters(Element? revitElement)
		{
			var sharedParams = new Dictionary<string, object>();

			foreach (Parameter param in revitElement.Parameters)
			{
				if (param.IsShared == false) continue;

				sharedParams.Add($"p_{param.GUID.ToString()}", GetParameterValue(param));
			}

			return sharedParams;
		}

		/// <summary>
		/// Spec is the mapper's name for the definition's data type, while UnitType keeps the raw
		/// ForgeTypeId text of that data type.
		/// </summary>
		public DefinitionInfo GetDefinitionInformation(Definition definition)
		{
			return new DefinitionInfo()
			{
				Name = definition.Name,
				Spec = _conversionMapper.ConvertRevitSpecToCyvovioSpec(definition),
				UnitType = definition.GetDataType().TypeId
			};
		}

		/// <summary>
		/// Only Name and ParameterType are filled; the other ParameterInfo properties stay null.
		/// </summary>
		public ParameterInfo GetParamsInformation(ParameterElement parameterElement)
		{
			InternalDefinition internalDefinition = parameterElement.GetDefinition();

			return new ParameterInfo()
			{
				Name = parameterElement.Name,
				ParameterType = internalDefinition.GetParameterTypeId().ToString()
			};
		}

		public SharedParameterInfo GetAllSharedParamsInformation(SharedParameterElement sharedParameterElement, BindingMap parameterBindings,
			Document document)
		{
			var exDef = sharedParameterElement.GetDefinition();

			string spec = _conversionMapper.ConvertRevitSpecToCyvovioSpec(exDef);
			string parameterType = exDef.GetDataType().TypeId;
			// True when the document's binding map holds an entry for this definition, meaning it
			// is bound to categories as a project parameter.
			bool isProjectParam = parameterBindings.Contains(exDef);

			return new SharedParameterInfo()
			{
				Guid = sharedParameterElement.GuidValue,
				Name = sharedParameterElement.Name,
				ParameterType = parameterType,
				Spec = spec,
				IsProjectParameter = isProjectParam
			};
		}

		public IEnumerable<ElementSharedParametersInfo> GetAllElementsWithSharedParameters(Document document)
		{
			// The OR of type and non-type filters passes every element in the document.
			var collector = new FilteredElementCollector(document).WherePasses(new LogicalOrFilter(
				new ElementIsElementTypeFilter(false),
				new ElementIsElementTypeFilter(true)));

			// Holds type ids already reported through an instance; element types are never checked
			// against it, so a type and one of its instances can both appear.
			var seenTypeIds = new HashSet<ElementId>();
			var elementInfos = new List<ElementSharedParametersInfo>();

			foreach (var element in collector)
			{
				// An exception while reading one element skips only that element, and the loop
				// continues with the next.
				try
				{
					// Only the first instance of each type is kept, so instances sharing a type
					// are reported once.
					if (element is Instance)
					{
						var typeId = element.GetTypeId();
						// Instances without a valid type id are never deduplicated and are always
						// examined.
						if (typeId != null && typeId != ElementId.InvalidElementId)
						{
							if (seenTypeIds.Contains(typeId))
							{
								continue;
							}
							seenTypeIds.Add(typeId);
						}
					}

					var sharedParams = new List<SharedParameterData>();
					foreach (Parameter param in element.Parameters)
					{
						if (param.IsShared)
						{
							sharedParams.Add(new SharedParameterData
							{
								Guid = param.GUID,
								Name = param.Definition.Name
							});
						}
					}

					// Elements without any shared parameter are left out of the result.
					if (sharedParams.Count > 0)
					{
						elementInfos.Add(new ElementSharedParametersInfo
						{
							ElementId = element.Id.GetId(),
							ElementName = element.Name,
							SharedParameters = sharedParams
						});
					}
				}
				catch
				{}
			}

			return elementInfos;
		}

		public string GetValueFromSharedParam(Parameter p)
		{
			// Any parameter without a value gives an empty string regardless of storage type.
			if (p.HasValue == false) return string.Empty;

			switch (p.StorageType)
			{
				case StorageType.None:
					return string.Empty;
				case StorageType.Integer:
				{
					// Yes/No integers become "true" only for 1; other integers use the display
					// string.
					return p.Definition.GetDataType() == SpecTypeId.Boolean.YesNo
						? (p.AsInteger() == 1 ? "true" : "false")
						: p.AsValueString();
				}
				case StorageType.Double:
					// Doubles are converted to the internal unit and formatted with invariant
					// culture, e.g. 2.5 not "2,5".
					return _conversionMapper
						.ConvertToCyvovioInternalUnit(p.Definition, p.AsDouble())
						.ToString(System.Globalization.CultureInfo.InvariantCulture);
				case StorageType.String:
					return p.AsString();
				case StorageType.ElementId:
					// The id is written as its number in text, e.g. an id of 42 becomes "42".
					return p.AsElementId().GetId().ToString();
				default:
					// Any storage type not listed above throws instead of falling back to a
					// default.
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Value holds the formatted string, so a double is in the internal unit, while
		/// ValueAsString keeps Revit's display text with its units.
		/// </summary>
		public ParameterValue GetParameterValue(Parameter parameter)
		{
			return new ParameterValue
			{
				Id = parameter.Id.GetId(),
				Value = GetValueFromSharedParam(parameter),
				HasValue = parameter.HasValue,
				ValueAsString = parameter.AsValueString()
			};
		}


		/// <summary>
		/// Returns null when the element lacks the parameter; the value is read as a double
		/// whatever its storage type.
		/// </summary>
		public CyvovioUnit? GetAsCyvovioUnit(BuiltInParameter builtInParameter, Element element)
		{
			var parameter = GetParameter(builtInParameter, element);
			return parameter != null
				? _conversionMapper.ConvertToCyvovioUnit(parameter.Definition, parameter.AsDouble())
				: null;
		}

		/// <summary>
		/// Finds the parameter by ForgeTypeId through FindParameter and follows the same null rule
		/// as the overload above.
		/// </summary>
		public CyvovioUnit? GetAsCyvovioUnit(ForgeTypeId forgeTypeId, Element element)
		{
			var parameter = element.FindParameter(forgeTypeId);

			return parameter != null
				? _conversionMapper.ConvertToCyvovioUnit(parameter.Definition, parameter.AsDouble())
				: null;
		}
	}

	/// <summary>
	/// Ref is read-only and is always "Parameter".
	/// </summary>
	public class ParameterValue
	{
		public long? Id { get; set; }
		public object Value { get; set; }
		public bool HasValue { get; set; }
		public string ValueAsString { get; set; }
		public string Ref { get; } = "Parameter";
	}

	public class DefinitionInfo
	{
		public string Name { get; set; }
		public string Spec { get; set; }
		public string UnitType { get; set; }
	}

	public class ParameterInfo
	{
		public string Name { get; set; }
		public string StorageType { get; set; }
		public string UnitType { get; set; }
		public string DisplayUnitType { get; set; }
		public string Spec { get; set; }
		public string ParameterType { get; set; }
	}

	/// <summary>
	/// GetAllSharedParamsInformation fills only Guid, Name, ParameterType, Spec and
	/// IsProjectParameter; the rest stay at their defaults.
	/// </summary>
	public class SharedParameterInfo
	{
		public Guid Guid { get; set; }
		public string Name { get; set; }
		public string StorageType { get; set; }
		public bool? IsShared { get; set; }
		public bool? UserModifiable { get; set; }
		public string ParameterGroup { get; set; }
		public string ParameterType { get; set; }

		public string DisplayUnitType { get; set; }
		public string Spec { get; set; }
		public bool IsProjectParameter { get; set; }
	}

	public class ElementSharedParametersInfo
	{
		public long? ElementId { get; set; }
		public string ElementName { get; set; }
		public List<SharedParameterData> SharedParameters { get; set; } = new();
	}

	/// <summary>
	/// GetAllElementsWithSharedParameters sets only Guid and Name, so Value and HasValue keep their
	/// defaults there.
	/// </summary>
	public class SharedParameterData
	{
		public Guid Guid { get; set; }
		public string Name { get; set; }
		public object Value { get; set; }
		public bool HasValue { get; set; }
	}
}
