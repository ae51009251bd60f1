/*
 * Maps Revit built-in category names to discipline codes and supplies the list of disciplines
 * those codes refer to. An embedded JSON table pairs each category name with one or more integer
 * codes. The constructor parses that table once into a list, and CategoryDisciplines hands out
 * that list. GetDisciplineTypeIds builds the matching discipline records, one per code from -1 to
 * 7, each carrying its label. A caller can join the two on the integer: for example,
 * OST_Ducts-style entries with code 2 resolve to the record whose id is 2, labelled from
 * DisciplineTypeId.Hvac.
 */
using Nice3point.Revit.Extensions;
using CYVOVIO.RevitDataExtractor.DataExtractions;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYVOVIO.RevitDataExtractor.Providers
{
    /// <summary>
    /// Holds no Revit document state. The only state is the parsed category table, built in the
    /// constructor and read afterwards, so one instance can be reused across extractions.
    /// </summary>
    public class DisciplineTypeIdProvider : IDisciplineTypeIdProvider
    {
        #region Private Fields
        /// <summary>
        /// Set only in the constructor from CategoryDisciplinesJson. CategoryDisciplines returns
        /// this same list object, not a copy, so any caller that adds, removes or edits entries
        /// changes what every later caller of that instance sees.
        /// </summary>
        private List<CategoryDiscipline> _categoryDisciplines;
        /// <summary>
        /// Each object's BuiltInCategoryName is the name of a Revit BuiltInCategory member as a
        /// string, and Discipline is an array of codes that line up with the ids in
        /// GetDisciplineTypeIds: -1 Unassigned, 0 Architecture, 1 Structural, 2 Hvac, 3 Electrical,
        /// 4 Piping, 5 Infrastructure. A category can carry several codes, for example
        /// OST_MechanicalEquipment has [2, 3], which resolves to both Hvac and Electrical, and
        /// OST_ShaftOpening has five. No entry here uses 6 or 7, so the Energy and Common records
        /// are never reached through this table. A category not listed has no entry at all, which
        /// differs from being listed with -1.
        /// </summary>
        private string CategoryDisciplinesJson = @"[
  {
    ""BuiltInCategoryName"": ""OST_BridgePiers"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FabricationHangers"",
    ""Discipline"": [
      2,
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Ramps"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_CableTrayFitting"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MEPAnalyticalAirLoop"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StructConnections"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Planting"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ElectricalAnalyticalTransformer"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Mass"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DuctTerminal"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_CommunicationDevices"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PipingSystem"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DataExchanges"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FabricationContainment"",
    ""Discipline"": [
      2,
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PlumbingFixtures"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Ceilings"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FabricationDuctwork"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_BridgeFraming"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PipeSegments"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ConduitFitting"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Sprinklers"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Doors"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_LightingDevices"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_RvtLinks"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_CurtaSystem"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Parking"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DuctCurves"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_BridgeCables"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ImportObjectStyles"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Conduit"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Toposolid"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FlexPipeCurves"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StructuralTruss"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_HVAC_Zones"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ElectricalInternalCircuits"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MedicalEquipment"",
    ""Discipline"": [
      2,
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Site"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DuctSystem"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FireProtection"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_BridgeAbutments"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PlaceHolderDucts"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ElectricalLoadSet"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DuctAccessory"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FurnitureSystems"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_TelephoneDevices"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Lines"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Wire"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PipeCurves"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MEPAnalyticalTransferSwitch"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_AudioVisualDevices"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Signage"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Topography"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ProjectInformation"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ElectricalCircuit"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_AnalysisDisplayStyle"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PipeInsulations"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FlexDuctCurves"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_AreaRein"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StructuralFraming"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ElectricalFixtures"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DataDevices"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_LightingFixtures"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DuctInsulations"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_CableTrayRun"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_GenericModel"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_AnalysisResults"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ElectricalEquipment"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_CurtainWallPanels"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FireAlarmDevices"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_TemporaryStructure"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Roads"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Floors"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PointClouds"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Windows"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PathRein"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_RebarShape"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Parts"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Columns"",
    ""Discipline"": [
      0,
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_RoutingPreferences"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_BridgeDecks"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_VerticalCirculation"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FilledRegion"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FabricReinforcement"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_RasterImages"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_VibrationManagement"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MEPAnalyticalBus"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MechanicalEquipmentSet"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_CurtainWallMullions"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Walls"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ConduitRun"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PipeFitting"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StructuralColumns"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PlaceHolderPipes"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Coupler"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_CableTray"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StructuralStiffener"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Entourage"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FabricationPipework"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ZoneEquipment"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MEPAnalyticalWaterLoop"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_NurseCallDevices"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Areas"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Materials"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Roofs"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FabricAreas"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Rebar"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PlumbingEquipment"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ShaftOpening"",
    ""Discipline"": [
      0,
      1,
      2,
      3,
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DuctFitting"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_SpecialityEquipment"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_PipeAccessory"",
    ""Discipline"": [
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MaskingRegion"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ExpansionJoints"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StructuralFoundation"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_CurtainGrids"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MEPAncillaryFraming"",
    ""Discipline"": [
      2,
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_SecurityDevices"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FoodServiceEquipment"",
    ""Discipline"": [
      2,
      4
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_BridgeBearings"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StairsRailing"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MechanicalControlDevices"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_ElectricalPowerSource"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_FabricationDuctworkStiffeners"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DuctLinings"",
    ""Discipline"": [
      2
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StructuralFramingSystem"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Sheets"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Casework"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MechanicalEquipment"",
    ""Discipline"": [
      2,
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_StructuralTendons"",
    ""Discipline"": [
      1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_SwitchSystem"",
    ""Discipline"": [
      3
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Furniture"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Rooms"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Hardscape"",
    ""Discipline"": [
      5
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Coordination_Model"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_Stairs"",
    ""Discipline"": [
      0
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_DetailComponents"",
    ""Discipline"": [
      -1
    ]
  },
  {
    ""BuiltInCategoryName"": ""OST_MEPSpaces"",
    ""Discipline"": [
      2,
      4
    ]
  }
]";


        #endregion

        /// <summary>
        /// Parsing happens eagerly here, once per instance, so malformed JSON in the field would
        /// surface as an exception at construction rather than at the first lookup.
        /// </summary>
        public DisciplineTypeIdProvider()
        {
            // Newtonsoft fills each CategoryDiscipline by matching the JSON keys to its member
            // names. With default settings a key that has no matching member is skipped without
            // error, so renaming a property on CategoryDiscipline without updating the keys would
            // leave that value at its default instead of failing.
            _categoryDisciplines = JsonConvert.DeserializeObject<List<CategoryDiscipline>>(CategoryDisciplinesJson);
        }

        /// <summary>
        /// Returns a freshly built set on every call, so callers may modify it without affecting
        /// the provider. The ids are the integer codes used in the category table, and each record
        /// is tagged RevitType.Discipline so it can be told apart from other Element kinds sharing
        /// the same id range.
        /// </summary>
        public HashSet<Element> GetDisciplineTypeIds()
        {
            // The -1 record uses the literal text "Unassigned", while ids 0 to 7 take their text
            // from ToLabel on the matching DisciplineTypeId, which asks Revit for the label at
            // call time. Keeping each id paired with the right DisciplineTypeId matters, because
            // the category table refers to disciplines only by these numbers; swapping two lines
            // would silently relabel every category that uses either code.
            return new HashSet<Element>
            {
                new Element(-1,RevitType.Discipline,"Unassigned"),
                new Element(0,RevitType.Discipline,Autodesk.Revit.DB.DisciplineTypeId.Architecture.ToLabel()),
                new Element(1,RevitType.Discipline,Autodesk.Revit.DB.DisciplineTypeId.Structural.ToLabel()),
                new Element(2,RevitType.Discipline,Autodesk.Revit.DB.DisciplineTypeId.Hvac.ToLabel()),
                new Element(3,RevitType.Discipline,Autodesk.Revit.DB.DisciplineTypeId.Electrical.ToLabel()),
                new Element(4,RevitType.Discipline,Autodesk.Revit.DB.DisciplineTypeId.Piping.ToLabel()),
                new Element(5,RevitType.Discipline,Autodesk.Revit.DB.DisciplineTypeId.Infrastructure.ToLabel()),
                new Element(6,RevitType.Discipline,Autodesk.Revit.DB.DisciplineTypeId.Energy.ToLabel()),
                new Element(7,RevitType.Discipline,Autodesk.Revit.DB.DisciplineTypeId.Common.ToLabel())
            };
        }

        /// <summary>
        /// Exposes the parsed table as a method rather than a property; each call returns the list
        /// built in the constructor, never re-parsing the JSON.
        /// </summary>
        public List<CategoryDiscipline> CategoryDisciplines() => _categoryDisciplines;
    }
}
