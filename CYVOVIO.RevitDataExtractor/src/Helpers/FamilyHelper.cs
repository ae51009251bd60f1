/*
 * Describes how a family is hosted, using its placement type and its hosting-behavior parameter.
 */
using Autodesk.Revit.DB;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public class FamilyHelper : IFamilyHelper
	{
		private readonly IParameterHelper _parameterHelper;

		public FamilyHelper(IParameterHelper parameterHelper)
		{
			_parameterHelper = parameterHelper;
		}

		public string? GetFamilyHost(Family family)
		{
			var famPlacementParam = family.FindParameter(ParameterTypeId.FamilyHostingBehavior);

			// For the seven level-based, work-plane, curve-driven, adaptive and invalid placement
			// types, the parameter's display text is used when the parameter exists. Otherwise the
			// result names the type; for example, a work-plane-based family without the parameter
			// gives "WorkPlaneBased - NoHostingBehavior". View-based and curve-based types always
			// give null, even when the parameter exists, and any other enum value throws
			// ArgumentOutOfRangeException.
			return family.FamilyPlacementType switch
			{
				FamilyPlacementType.OneLevelBased => famPlacementParam != null
					? famPlacementParam.AsValueString()
					: "OneLevelBased - NoHostingBehavior",

				FamilyPlacementType.OneLevelBasedHosted => famPlacementParam != null
					? famPlacementParam.AsValueString()
					: "OneLevelBasedHosted - NoHostingBehavior",

				FamilyPlacementType.WorkPlaneBased => famPlacementParam != null
					? famPlacementParam.AsValueString()
					: "WorkPlaneBased - NoHostingBehavior",

				FamilyPlacementType.TwoLevelsBased => famPlacementParam != null
					? famPlacementParam.AsValueString()
					: "TwoLevelsBased - NoHostingBehavior",

				FamilyPlacementType.CurveDrivenStructural => famPlacementParam != null
					? famPlacementParam.AsValueString()
					: "CurveDrivenStructural - NoHostingBehavior",

				FamilyPlacementType.Adaptive => famPlacementParam != null
					? famPlacementParam.AsValueString()
					: "Adaptive - NoHostingBehavior",

				FamilyPlacementType.Invalid => famPlacementParam != null
					? famPlacementParam.AsValueString()
					: "Invalid - NoHostingBehavior",

				FamilyPlacementType.ViewBased or FamilyPlacementType.CurveBased or
				FamilyPlacementType.CurveBasedDetail => null,

				_ => throw new ArgumentOutOfRangeException(nameof(family.FamilyPlacementType),
					family.FamilyPlacementType, null)
			};
		}
	}
}
