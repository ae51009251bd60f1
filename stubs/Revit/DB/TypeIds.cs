// A stand-in for Revit's ForgeTypeId identifiers and UnitUtils (not the real thing): specs, units,
// disciplines and built-in parameters as typed ids; units carry the real factor from Revit's
// internal units (feet, kilograms, seconds, kelvin, radians) so UnitUtils converts for real.
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public partial class ForgeTypeId(string typeId) : IEquatable<ForgeTypeId>
    {
        public string TypeId { get; } = typeId;
        internal double Factor { get; init; } = double.NaN;
        internal string Label { get; init; }

        internal static string Camel(string name) => char.ToLowerInvariant(name[0]) + name[1..];

        public bool Equals(ForgeTypeId other) => other is not null && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId left, ForgeTypeId right) => left?.Equals(right) ?? right is null;
        public static bool operator !=(ForgeTypeId left, ForgeTypeId right) => !(left == right);
        public override string ToString() => TypeId;
    }

    public static partial class UnitUtils
    {
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) =>
            double.IsNaN(unitTypeId.Factor) ? throw new ArgumentException($"{unitTypeId} is not a unit.") : value * unitTypeId.Factor;

        /// <summary>
        /// Specs with units; yes/no, text, integer and reference specs are not measurable.
        /// </summary>
        public static bool IsMeasurableSpec(ForgeTypeId specTypeId) => specTypeId.TypeId.StartsWith("autodesk.spec.aec:");
    }

    public static partial class UnitTypeId
    {
        private const double Ft = 0.3048;

        private static ForgeTypeId U(double factor, [CallerMemberName] string name = "") =>
            new($"autodesk.unit.unit:{ForgeTypeId.Camel(name)}-1.0.0") { Factor = factor };

        public static ForgeTypeId Amperes => U(1);
        public static ForgeTypeId Candelas => U(1);
        public static ForgeTypeId CandelasPerSquareMeter => U(1 / (Ft * Ft));
        public static ForgeTypeId CubicMeters => U(Ft * Ft * Ft);
        public static ForgeTypeId CubicMetersPerHourCubicMeter => U(3600);
        public static ForgeTypeId CubicMetersPerHourSquareMeter => U(Ft * 3600);
        public static ForgeTypeId CubicMetersPerKilogram => U(Ft * Ft * Ft);
        public static ForgeTypeId CubicMetersPerSecond => U(Ft * Ft * Ft);
        public static ForgeTypeId CubicMetersPerWattSecond => U(Ft);
        public static ForgeTypeId Currency => U(1);
        public static ForgeTypeId CurrencyPerSquareMeter => U(1 / (Ft * Ft));
        public static ForgeTypeId CurrencyPerWatt => U(1 / (Ft * Ft));
        public static ForgeTypeId CurrencyPerWattHour => U(3600 / (Ft * Ft));
        public static ForgeTypeId Degrees => U(180 / Math.PI);
        public static ForgeTypeId Hertz => U(1);
        public static ForgeTypeId Joules => U(Ft * Ft);
        public static ForgeTypeId JoulesPerGram => U(Ft * Ft / 1000);
        public static ForgeTypeId JoulesPerGramDegreeCelsius => U(Ft * Ft / 1000);
        public static ForgeTypeId JoulesPerKelvin => U(Ft * Ft);
        public static ForgeTypeId JoulesPerSquareMeterKelvin => U(1);
        public static ForgeTypeId Kelvin => U(1);
        public static ForgeTypeId Kilograms => U(1);
        public static ForgeTypeId KilogramsPerCubicMeter => U(1 / (Ft * Ft * Ft));
        public static ForgeTypeId KilogramsPerHour => U(3600);
        public static ForgeTypeId KilogramsPerKilogramKelvin => U(1);
        public static ForgeTypeId KilogramsPerMeter => U(1 / Ft);
        public static ForgeTypeId KilogramsPerSecond => U(1);
        public static ForgeTypeId KilogramsPerSquareMeter => U(1 / (Ft * Ft));
        public static ForgeTypeId KilonewtonMetersPerDegree => U(Ft * Ft / 1000 * Math.PI / 180);
        public static ForgeTypeId KilonewtonMetersPerDegreePerMeter => U(Ft / 1000 * Math.PI / 180);
        public static ForgeTypeId LitersPerSecondKilowatt => U(Ft * 1e6);
        public static ForgeTypeId Lumens => U(1);
        public static ForgeTypeId LumensPerWatt => U(1 / (Ft * Ft));
        public static ForgeTypeId Lux => U(1 / (Ft * Ft));
        public static ForgeTypeId Meters => U(Ft);
        public static ForgeTypeId MetersPerSecond => U(Ft);
        public static ForgeTypeId MetersPerSecondSquared => U(Ft);
        public static ForgeTypeId MetersToTheFourthPower => U(Math.Pow(Ft, 4));
        public static ForgeTypeId MetersToTheSixthPower => U(Math.Pow(Ft, 6));
        public static ForgeTypeId MicrometersPerMeterDegreeCelsius => U(1e6);
        public static ForgeTypeId NanogramsPerPascalSecondSquareMeter => U(1e12 / Ft);
        public static ForgeTypeId NewtonMeters => U(Ft * Ft);
        public static ForgeTypeId NewtonMetersPerMeter => U(Ft);
        public static ForgeTypeId Newtons => U(Ft);
        public static ForgeTypeId NewtonsPerMeter => U(1);
        public static ForgeTypeId OhmMeters => U(Ft * Ft * Ft);
        public static ForgeTypeId PascalSeconds => U(1 / Ft);
        public static ForgeTypeId Pascals => U(1 / Ft);
        public static ForgeTypeId PascalsPerMeter => U(1 / (Ft * Ft));
        public static ForgeTypeId Percentage => U(100);
        public static ForgeTypeId Radians => U(1);
        public static ForgeTypeId RadiansPerSecond => U(1);
        public static ForgeTypeId RevolutionsPerSecond => U(1 / (2 * Math.PI));
        public static ForgeTypeId Seconds => U(1);
        public static ForgeTypeId SquareMeterKelvinsPerWatt => U(1);
        public static ForgeTypeId SquareMeters => U(Ft * Ft);
        public static ForgeTypeId SquareMetersPerKilowatt => U(1000);
        public static ForgeTypeId SquareMetersPerMeter => U(Ft);
        public static ForgeTypeId SquareMetersPerSecond => U(Ft * Ft);
        public static ForgeTypeId Volts => U(Ft * Ft);
        public static ForgeTypeId Watts => U(Ft * Ft);
        public static ForgeTypeId WattsPerCubicMeter => U(1 / Ft);
        public static ForgeTypeId WattsPerCubicMeterPerSecond => U(1 / Ft);
        public static ForgeTypeId WattsPerMeter => U(Ft);
        public static ForgeTypeId WattsPerMeterKelvin => U(Ft);
        public static ForgeTypeId WattsPerSquareMeter => U(1);
        public static ForgeTypeId WattsPerSquareMeterKelvin => U(1);
    }

    public static partial class SpecTypeId
    {
        /// <summary>
        /// Every measurable spec here gets the single prefix autodesk.spec.aec: plus its
        /// camel-cased member name, so AirFlow gives autodesk.spec.aec:airFlow-2.0.0. This is what
        /// lets IsMeasurableSpec test only that prefix. Revit files many discipline specs under
        /// their own groups, such as autodesk.spec.aec.hvac:, so these TypeId strings, and any ==
        /// against ids taken from Revit, can differ.
        /// </summary>
        private static ForgeTypeId S([CallerMemberName] string name = "") => new($"autodesk.spec.aec:{ForgeTypeId.Camel(name)}-2.0.0");
        /// <summary>
        /// The yes/no, integer, text and reference specs get ids built as autodesk.spec.group:name
        /// here. In Revit these specs are listed under other prefixes, such as autodesk.spec: for
        /// yes/no, so their TypeId strings differ.
        /// </summary>
        private static ForgeTypeId N(string group, string name) => new($"autodesk.spec.{group}:{ForgeTypeId.Camel(name)}-1.0.0");

        /// <summary>
        /// The spec of a member name such as "Length" or "String.Text"; any other text is taken as
        /// a type id.
        /// </summary>
        internal static ForgeTypeId Find(string name)
        {
            var parts = name.Split('.');
            var type = parts.Length == 2 ? typeof(SpecTypeId).GetNestedType(parts[0]) : typeof(SpecTypeId);
            return type?.GetProperty(parts[^1])?.GetValue(null) as ForgeTypeId ?? new ForgeTypeId(name);
        }

        public static class Boolean { public static ForgeTypeId YesNo => N("boolean", nameof(YesNo)); }
        public static class Int { public static ForgeTypeId Integer => N("int", nameof(Integer)); }
        public static class String
        {
            public static ForgeTypeId Text => N("string", nameof(Text));
            public static ForgeTypeId MultilineText => N("string", nameof(MultilineText));
            public static ForgeTypeId Url => N("string", nameof(Url));
        }
        public static class Reference
        {
            public static ForgeTypeId Image => N("reference", nameof(Image));
            public static ForgeTypeId LoadClassification => N("reference", nameof(LoadClassification));
            public static ForgeTypeId Material => N("reference", nameof(Material));
        }

        public static ForgeTypeId Acceleration => S();
        public static ForgeTypeId AirFlow => S();
        public static ForgeTypeId AirFlowDensity => S();
        public static ForgeTypeId AirFlowDividedByCoolingLoad => S();
        public static ForgeTypeId AirFlowDividedByVolume => S();
        public static ForgeTypeId Angle => S();
        public static ForgeTypeId AngularSpeed => S();
        public static ForgeTypeId ApparentPower => S();
        public static ForgeTypeId Area => S();
        public static ForgeTypeId AreaDividedByCoolingLoad => S();
        public static ForgeTypeId AreaDividedByHeatingLoad => S();
        public static ForgeTypeId AreaForce => S();
        public static ForgeTypeId AreaForceScale => S();
        public static ForgeTypeId AreaSpringCoefficient => S();
        public static ForgeTypeId BarDiameter => S();
        public static ForgeTypeId CableTraySize => S();
        public static ForgeTypeId ColorTemperature => S();
        public static ForgeTypeId ConduitSize => S();
        public static ForgeTypeId CoolingLoad => S();
        public static ForgeTypeId CoolingLoadDividedByArea => S();
        public static ForgeTypeId CoolingLoadDividedByVolume => S();
        public static ForgeTypeId CostPerArea => S();
        public static ForgeTypeId CostRateEnergy => S();
        public static ForgeTypeId CostRatePower => S();
        public static ForgeTypeId CrackWidth => S();
        public static ForgeTypeId CrossSection => S();
        public static ForgeTypeId Currency => S();
        public static ForgeTypeId Current => S();
        public static ForgeTypeId Custom => S();
        public static ForgeTypeId DecimalSheetLength => S();
        public static ForgeTypeId DemandFactor => S();
        public static ForgeTypeId Diffusivity => S();
        public static ForgeTypeId Displacement => S();
        public static ForgeTypeId Distance => S();
        public static ForgeTypeId DuctInsulationThickness => S();
        public static ForgeTypeId DuctLiningThickness => S();
        public static ForgeTypeId DuctSize => S();
        public static ForgeTypeId Efficacy => S();
        public static ForgeTypeId ElectricalFrequency => S();
        public static ForgeTypeId ElectricalPotential => S();
        public static ForgeTypeId ElectricalPower => S();
        public static ForgeTypeId ElectricalPowerDensity => S();
        public static ForgeTypeId ElectricalResistivity => S();
        public static ForgeTypeId ElectricalTemperature => S();
        public static ForgeTypeId ElectricalTemperatureDifference => S();
        public static ForgeTypeId Energy => S();
        public static ForgeTypeId Factor => S();
        public static ForgeTypeId Flow => S();
        public static ForgeTypeId FlowPerPower => S();
        public static ForgeTypeId Force => S();
        public static ForgeTypeId ForceScale => S();
        public static ForgeTypeId HeatCapacityPerArea => S();
        public static ForgeTypeId HeatGain => S();
        public static ForgeTypeId HeatTransferCoefficient => S();
        public static ForgeTypeId HeatingLoad => S();
        public static ForgeTypeId HeatingLoadDividedByArea => S();
        public static ForgeTypeId HeatingLoadDividedByVolume => S();
        public static ForgeTypeId HvacDensity => S();
        public static ForgeTypeId HvacEnergy => S();
        public static ForgeTypeId HvacFriction => S();
        public static ForgeTypeId HvacMassPerTime => S();
        public static ForgeTypeId HvacPower => S();
        public static ForgeTypeId HvacPowerDensity => S();
        public static ForgeTypeId HvacPressure => S();
        public static ForgeTypeId HvacRoughness => S();
        public static ForgeTypeId HvacSlope => S();
        public static ForgeTypeId HvacTemperature => S();
        public static ForgeTypeId HvacTemperatureDifference => S();
        public static ForgeTypeId HvacVelocity => S();
        public static ForgeTypeId HvacViscosity => S();
        public static ForgeTypeId Illuminance => S();
        public static ForgeTypeId IsothermalMoistureCapacity => S();
        public static ForgeTypeId Length => S();
        public static ForgeTypeId LineSpringCoefficient => S();
        public static ForgeTypeId LinearForce => S();
        public static ForgeTypeId LinearForceScale => S();
        public static ForgeTypeId LinearMoment => S();
        public static ForgeTypeId LinearMomentScale => S();
        public static ForgeTypeId Luminance => S();
        public static ForgeTypeId LuminousFlux => S();
        public static ForgeTypeId LuminousIntensity => S();
        public static ForgeTypeId Mass => S();
        public static ForgeTypeId MassDensity => S();
        public static ForgeTypeId MassPerUnitArea => S();
        public static ForgeTypeId MassPerUnitLength => S();
        public static ForgeTypeId Moment => S();
        public static ForgeTypeId MomentOfInertia => S();
        public static ForgeTypeId MomentScale => S();
        public static ForgeTypeId Number => S();
        public static ForgeTypeId Period => S();
        public static ForgeTypeId Permeability => S();
        public static ForgeTypeId PipeDimension => S();
        public static ForgeTypeId PipeInsulationThickness => S();
        public static ForgeTypeId PipeMassPerUnitLength => S();
        public static ForgeTypeId PipeSize => S();
        public static ForgeTypeId PipingDensity => S();
        public static ForgeTypeId PipingFriction => S();
        public static ForgeTypeId PipingMass => S();
        public static ForgeTypeId PipingMassPerTime => S();
        public static ForgeTypeId PipingPressure => S();
        public static ForgeTypeId PipingRoughness => S();
        public static ForgeTypeId PipingSlope => S();
        public static ForgeTypeId PipingTemperature => S();
        public static ForgeTypeId PipingTemperatureDifference => S();
        public static ForgeTypeId PipingVelocity => S();
        public static ForgeTypeId PipingViscosity => S();
        public static ForgeTypeId PipingVolume => S();
        public static ForgeTypeId PointSpringCoefficient => S();
        public static ForgeTypeId PowerPerFlow => S();
        public static ForgeTypeId PowerPerLength => S();
        public static ForgeTypeId Pulsation => S();
        public static ForgeTypeId ReinforcementArea => S();
        public static ForgeTypeId ReinforcementAreaPerUnitLength => S();
        public static ForgeTypeId ReinforcementCover => S();
        public static ForgeTypeId ReinforcementLength => S();
        public static ForgeTypeId ReinforcementSpacing => S();
        public static ForgeTypeId ReinforcementVolume => S();
        public static ForgeTypeId Rotation => S();
        public static ForgeTypeId RotationAngle => S();
        public static ForgeTypeId RotationalLineSpringCoefficient => S();
        public static ForgeTypeId RotationalPointSpringCoefficient => S();
        public static ForgeTypeId SectionArea => S();
        public static ForgeTypeId SectionDimension => S();
        public static ForgeTypeId SectionModulus => S();
        public static ForgeTypeId SectionProperty => S();
        public static ForgeTypeId SheetLength => S();
        public static ForgeTypeId SiteAngle => S();
        public static ForgeTypeId Slope => S();
        public static ForgeTypeId SpecificHeat => S();
        public static ForgeTypeId SpecificHeatOfVaporization => S();
        public static ForgeTypeId Speed => S();
        public static ForgeTypeId Stationing => S();
        public static ForgeTypeId StationingInterval => S();
        public static ForgeTypeId Stress => S();
        public static ForgeTypeId StructuralFrequency => S();
        public static ForgeTypeId StructuralVelocity => S();
        public static ForgeTypeId SurfaceAreaPerUnitLength => S();
        public static ForgeTypeId ThermalConductivity => S();
        public static ForgeTypeId ThermalExpansionCoefficient => S();
        public static ForgeTypeId ThermalGradientCoefficientForMoistureCapacity => S();
        public static ForgeTypeId ThermalMass => S();
        public static ForgeTypeId ThermalResistance => S();
        public static ForgeTypeId Time => S();
        public static ForgeTypeId UnitWeight => S();
        public static ForgeTypeId Volume => S();
        public static ForgeTypeId WarpingConstant => S();
        public static ForgeTypeId Wattage => S();
        public static ForgeTypeId Weight => S();
        public static ForgeTypeId WeightPerUnitLength => S();
        public static ForgeTypeId WireDiameter => S();
    }

    public static partial class DisciplineTypeId
    {
        private static ForgeTypeId D(string label, [CallerMemberName] string name = "") =>
            new($"autodesk.spec.discipline:{ForgeTypeId.Camel(name)}-1.0.0") { Label = label };

        public static ForgeTypeId Architecture => D("Architecture");
        public static ForgeTypeId Structural => D("Structural");
        public static ForgeTypeId Hvac => D("HVAC");
        public static ForgeTypeId Electrical => D("Electrical");
        public static ForgeTypeId Piping => D("Piping");
        public static ForgeTypeId Infrastructure => D("Infrastructure");
        public static ForgeTypeId Energy => D("Energy");
        public static ForgeTypeId Common => D("Common");
    }

    public static partial class ParameterTypeId
    {
        private static ForgeTypeId P([CallerMemberName] string name = "") => new($"autodesk.revit.parameter:{ForgeTypeId.Camel(name)}-1.0.0");

        /// <summary>
        /// The id of a built-in parameter name: LEVEL_ELEV gives the id of LevelElev.
        /// </summary>
        internal static ForgeTypeId FromBuiltInName(string builtInName) =>
            P(string.Concat(builtInName.Split('_').Select(part => part.Length == 0 ? part : part[0] + part[1..].ToLowerInvariant())));

        public static ForgeTypeId AllModelDescription => P();
        public static ForgeTypeId AllModelInstanceComments => P();
        public static ForgeTypeId AllModelManufacturer => P();
        public static ForgeTypeId AllModelModel => P();
        public static ForgeTypeId AllModelTypeComments => P();
        public static ForgeTypeId AnalyticalHeatTransferCoefficient => P();
        public static ForgeTypeId AnalyticalSolarHeatGainCoefficient => P();
        public static ForgeTypeId AnalyticalThermalResistance => P();
        public static ForgeTypeId AnalyticalVisualLightTransmittance => P();
        public static ForgeTypeId AreaTypeText => P();
        public static ForgeTypeId AssemblyCode => P();
        public static ForgeTypeId AssemblyDescription => P();
        public static ForgeTypeId BasepointAngletonParam => P();
        public static ForgeTypeId BasepointElevationParam => P();
        public static ForgeTypeId ClassificationCode => P();
        public static ForgeTypeId ClassificationDescription => P();
        public static ForgeTypeId DatumVolumeOfInterest => P();
        public static ForgeTypeId DpartExcluded => P();
        public static ForgeTypeId DpartLayerConstruction => P();
        public static ForgeTypeId DpartMaterialByOriginal => P();
        public static ForgeTypeId DpartMaterialIdParam => P();
        public static ForgeTypeId DpartOriginalCategory => P();
        public static ForgeTypeId DpartOriginalFamily => P();
        public static ForgeTypeId DpartOriginalType => P();
        public static ForgeTypeId DpartPhaseCreatedByOriginal => P();
        public static ForgeTypeId DpartPhaseDemolishedByOriginal => P();
        public static ForgeTypeId FamilyAlwaysVertical => P();
        public static ForgeTypeId FamilyHostingBehavior => P();
        public static ForgeTypeId FamilyStructMaterialType => P();
        public static ForgeTypeId FamilyWorkPlaneBased => P();
        public static ForgeTypeId FireRating => P();
        public static ForgeTypeId FloorHeightabovelevelParam => P();
        public static ForgeTypeId FloorParamIsStructural => P();
        public static ForgeTypeId FunctionParam => P();
        public static ForgeTypeId HostIdParam => P();
        public static ForgeTypeId IfcExportElement => P();
        public static ForgeTypeId IfcExportElementAs => P();
        public static ForgeTypeId IfcExportElementType => P();
        public static ForgeTypeId IfcExportElementTypeAs => P();
        public static ForgeTypeId IfcExportPredefinedtype => P();
        public static ForgeTypeId IfcExportPredefinedtypeType => P();
        public static ForgeTypeId IfcGuid => P();
        public static ForgeTypeId ImportSymbolName => P();
        public static ForgeTypeId InstanceElevationParam => P();
        public static ForgeTypeId InstanceReferenceLevelParam => P();
        public static ForgeTypeId InstanceScheduleOnlyLevelParam => P();
        public static ForgeTypeId LevelElev => P();
        public static ForgeTypeId LevelIsBuildingStory => P();
        public static ForgeTypeId LevelIsStructural => P();
        public static ForgeTypeId RbsCurveSlope => P();
        public static ForgeTypeId RbsCurveUtslope => P();
        public static ForgeTypeId RbsDuctFlowParam => P();
        public static ForgeTypeId RbsDuctPipeSystemAbbreviationParam => P();
        public static ForgeTypeId RbsDuctSlope => P();
        public static ForgeTypeId RbsDuctSystemCalculationParam => P();
        public static ForgeTypeId RbsElecApparentLoadPhasea => P();
        public static ForgeTypeId RbsElecApparentLoadPhaseb => P();
        public static ForgeTypeId RbsElecApparentLoadPhasec => P();
        public static ForgeTypeId RbsPipeFlowParam => P();
        public static ForgeTypeId RbsPipeFluidDensityParam => P();
        public static ForgeTypeId RbsPipeFluidTemperatureParam => P();
        public static ForgeTypeId RbsPipeFluidTypeParam => P();
        public static ForgeTypeId RbsPipeFluidViscosityParam => P();
        public static ForgeTypeId RbsPipeSlope => P();
        public static ForgeTypeId RbsPipeSystemCalculationParam => P();
        public static ForgeTypeId RbsPipeVelocityParam => P();
        public static ForgeTypeId RbsSystemAbbreviationParam => P();
        public static ForgeTypeId RbsSystemClassificationParam => P();
        public static ForgeTypeId RbsSystemFlowConversionMethodParam => P();
        public static ForgeTypeId RbsSystemNameParam => P();
        public static ForgeTypeId RbsSystemNumElementsParam => P();
        public static ForgeTypeId RbsVelocity => P();
        public static ForgeTypeId RoomName => P();
        public static ForgeTypeId StructuralMaterialParam => P();
        public static ForgeTypeId WallStructuralSignificant => P();
        public static ForgeTypeId WallStructuralUsageParam => P();
        public static ForgeTypeId WallUserHeightParam => P();
    }

    public static partial class ParameterUtils
    {
        public static ForgeTypeId GetParameterTypeId(BuiltInParameter builtInParameter) => ParameterTypeId.FromBuiltInName(builtInParameter.ToString());
    }
}
