/*
 * Converts a Revit parameter's stored number out of Revit's internal units into one fixed metric
 * target per data type, and attaches a CyvovioSpec label that groups related Revit types under one
 * name. ConvertToCyvovioUnit is the combined entry point: it calls ConvertToCyvovioInternalUnit
 * for the number, then ConvertRevitSpecToCyvovioSpec for the label, and packs both into a
 * CyvovioUnit. Both methods read the same ForgeTypeId from Definition.GetDataType and walk their
 * own long chain of equality checks, one branch per SpecTypeId. A data type therefore needs a
 * branch in both chains to come out with a converted value and a label together. Types with no
 * branch fall through to an empty label or to the unconverted number, and the class keeps no state
 * between calls.
 */
using Autodesk.Revit.DB;


namespace CYVOVIO.RevitDataExtractor.Helpers;

/// <summary>
/// Maps a parameter's data type to a spec label and turns its stored value into metric base
/// units, so extracted values can be compared across models.
/// </summary>
public class ConversionMapperR27 : IConversionMapper
{
    /// <summary>
    /// Returns the spec label for the definition's data type, or an empty string when the
    /// definition is null, the type is Custom, or no branch matches. Callers should treat an empty
    /// string as "no known spec", not as an error.
    /// </summary>
    public string ConvertRevitSpecToCyvovioSpec(Definition definition)
    {
        // Checking for null before anything else matters because the GetDataType call below
        // dereferences the definition and would throw otherwise.
        if (definition == null)
        {
            return string.Empty;
        }

        // The data type is read once, and each branch below compares this one ForgeTypeId against
        // a SpecTypeId property and returns on the first match. If a type is listed twice, only
        // the earlier branch ever runs.
        ForgeTypeId definitionType = definition.GetDataType();

        // The label here pairs with meters per second squared on the value side, so a stored
        // acceleration and its label stay consistent.
        if (definitionType == SpecTypeId.Acceleration)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Acceleration);
        // AirFlow and the general Flow type further down share the Flow label, and both become
        // cubic meters per second on the value side. Air and generic flows therefore cannot be
        // told apart by label alone.
        if (definitionType == SpecTypeId.AirFlow)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Flow);
        if (definitionType == SpecTypeId.AirFlowDensity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.FlowDensity);
        // This air flow per cooling load type gets the FlowPerPower label, while the Revit type
        // named FlowPerPower further down gets FlowDividedByEnergy. The two similar-sounding Revit
        // types end up under different labels.
        if (definitionType == SpecTypeId.AirFlowDividedByCoolingLoad)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.FlowPerPower);
        if (definitionType == SpecTypeId.AirFlowDividedByVolume)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.FlowDividedPerVolume);
        if (definitionType == SpecTypeId.Angle)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Angle);
        if (definitionType == SpecTypeId.AngularSpeed)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.AngularVelocity);
        // Apparent power joins electrical power, cooling load, heating load, heat gain, HVAC power
        // and wattage under the one Power label. The value side turns all of them into watts.
        if (definitionType == SpecTypeId.ApparentPower)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Power);
        if (definitionType == SpecTypeId.Area)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Area);
        // The cooling-load and heating-load variants both collapse into AreaDividedByPower, and
        // the value side expresses both in square meters per kilowatt.
        if (definitionType == SpecTypeId.AreaDividedByCoolingLoad)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.AreaDividedByPower);
        if (definitionType == SpecTypeId.AreaDividedByHeatingLoad)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.AreaDividedByPower);
        // Area force and its scale variant share the Pressure label with stress, HVAC pressure,
        // piping pressure and the line spring coefficient. All of them are converted to pascals on
        // the value side.
        if (definitionType == SpecTypeId.AreaForce)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Pressure);
        if (definitionType == SpecTypeId.AreaForceScale)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Pressure);
        // The area spring coefficient is labeled Friction, the same label as HVAC and piping
        // friction. All three are converted to pascals per meter, so the label matches the unit.
        if (definitionType == SpecTypeId.AreaSpringCoefficient)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Friction);
        // Bar diameter is one of many size, thickness and distance types that collapse into the
        // Length label. Every one of them comes out in meters on the value side.
        if (definitionType == SpecTypeId.BarDiameter)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // Non-measurable types such as yes/no, text, integer and references get labels here too.
        // Their values pass through ConvertToCyvovioInternalUnit unchanged because of the
        // IsMeasurableSpec check there.
        if (definitionType == SpecTypeId.Boolean.YesNo) // there is a yes no spec
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Boolean);
        // Multiline text, single-line text and URL all collapse into the Text label, so downstream
        // code cannot tell a link from free text by the label alone.
        if (definitionType == SpecTypeId.String.MultilineText) // there is a spec for multi line
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Text);
        if (definitionType == SpecTypeId.String.Text) // there is a single string spec
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Text);
        if (definitionType == SpecTypeId.String.Url) // there is a url/ link spec
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Text);
        if (definitionType == SpecTypeId.Int.Integer) // there is an integer spec
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Integer);
        // An image reference gets its own Image label. Its number is never unit-converted, because
        // reference types return early on the value side.
        if (definitionType == SpecTypeId.Reference.Image) // there is an image spec
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Image);
        // A load classification is a reference, yet it is labeled Text rather than with an
        // id-style label such as MaterialId.
        if (definitionType == SpecTypeId.Reference.LoadClassification)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Text);
        // Material references get the MaterialId label, which marks their number as an element id
        // rather than a measured quantity.
        if (definitionType == SpecTypeId.Reference.Material)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MaterialId);
        // A plain number has no unit. The value side has an explicit Number branch that returns it
        // unchanged, so the label and the value agree.
        if (definitionType == SpecTypeId.Number)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Number);
        // Cable tray size and conduit size are MEP sizes but still map to Length, so downstream
        // code compares them with any other length in meters.
        if (definitionType == SpecTypeId.CableTraySize)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // Color temperature shares the Temperature label with the electrical, HVAC and piping
        // temperatures and with all of their difference types. Every one of them is converted to
        // Kelvin, so absolute temperatures and temperature differences carry the same label.
        if (definitionType == SpecTypeId.ColorTemperature)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Temperature);
        if (definitionType == SpecTypeId.ConduitSize)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.CoolingLoad)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Power);
        // Cooling load, heating load, electrical and HVAC power densities per area all become
        // PowerPerArea, with values in watts per square meter.
        if (definitionType == SpecTypeId.CoolingLoadDividedByArea)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerPerArea);
        if (definitionType == SpecTypeId.CoolingLoadDividedByVolume)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerPerVolume);
        // The cost types keep distinct currency labels. The value side converts only the area,
        // energy or power part of the unit; no exchange between currencies happens here.
        if (definitionType == SpecTypeId.CostPerArea)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.CurrencyPerArea);
        if (definitionType == SpecTypeId.CostRateEnergy)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.CurrencyRateEnergy);
        if (definitionType == SpecTypeId.CostRatePower)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.CurrencyRatePower);
        // Crack width is stored as a length and converted to meters like the other length types.
        if (definitionType == SpecTypeId.CrackWidth)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // A cross section is an area, so it shares the Area label and the square-meter conversion
        // with section area and reinforcement area.
        if (definitionType == SpecTypeId.CrossSection)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Area);
        if (definitionType == SpecTypeId.Currency)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Currency);
        if (definitionType == SpecTypeId.Current)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Current);
        // Custom types have no fixed unit, so no spec is reported. The value side returns the
        // raw number for the same type.
        if (definitionType == SpecTypeId.Custom)
            return string.Empty;
        if (definitionType == SpecTypeId.DecimalSheetLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // Demand factor, the general factor and piping slope all get the Percentage label. The
        // value side converts each of them with the Percentage unit.
        if (definitionType == SpecTypeId.DemandFactor)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Percentage);
        // Diffusivity has its own label, and its value becomes square meters per second.
        if (definitionType == SpecTypeId.Diffusivity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Diffusivity);
        // Displacement and distance are both measured along a line, so both join the Length label.
        if (definitionType == SpecTypeId.Displacement)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.Distance)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // Insulation and lining thicknesses for ducts, and the insulation thickness for pipes, are
        // lengths and convert to meters.
        if (definitionType == SpecTypeId.DuctInsulationThickness)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.DuctLiningThickness)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.DuctSize)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // Efficacy keeps its own label, and its value is converted to lumens per watt.
        if (definitionType == SpecTypeId.Efficacy)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Efficacy);
        // Electrical and structural frequency share the Frequency label, and both convert to
        // hertz.
        if (definitionType == SpecTypeId.ElectricalFrequency)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Frequency);
        if (definitionType == SpecTypeId.ElectricalPotential)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ElectricalPotential);
        if (definitionType == SpecTypeId.ElectricalPower)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Power);
        if (definitionType == SpecTypeId.ElectricalPowerDensity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerPerArea);
        // Electrical resistivity keeps its own label, and its value becomes ohm meters.
        if (definitionType == SpecTypeId.ElectricalResistivity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ElectricalResistivity);
        if (definitionType == SpecTypeId.ElectricalTemperature)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Temperature);
        if (definitionType == SpecTypeId.ElectricalTemperatureDifference)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Temperature);
        // Energy and HVAC energy share the Energy label and are both converted to joules.
        if (definitionType == SpecTypeId.Energy)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Energy);
        // The general factor joins the Percentage label, so a factor and a demand factor are
        // reported the same way.
        if (definitionType == SpecTypeId.Factor)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Percentage);
        // The condition spans two lines but is the same single equality check as every other
        // branch.
        if (definitionType ==
            SpecTypeId.Flow)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Flow);
        // This Revit FlowPerPower type is labeled FlowDividedByEnergy, and its value is converted
        // to cubic meters per watt-second.
        if (definitionType == SpecTypeId.FlowPerPower)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.FlowDividedByEnergy);
        // Force, force scale, unit weight and weight all share the Force label and are converted
        // to newtons. Weights are therefore reported as forces, not as masses.
        if (definitionType == SpecTypeId.Force)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Force);
        if (definitionType == SpecTypeId.ForceScale)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Force);
        // Heat capacity per area is relabeled EnergyCapacityPerArea, and its value becomes joules
        // per square meter kelvin.
        if (definitionType == SpecTypeId.HeatCapacityPerArea)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.EnergyCapacityPerArea);
        if (definitionType == SpecTypeId.HeatGain)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Power);
        if (definitionType == SpecTypeId.HeatingLoad)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Power);
        if (definitionType == SpecTypeId.HeatingLoadDividedByArea)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerPerArea);
        if (definitionType == SpecTypeId.HeatingLoadDividedByVolume)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerPerVolume);
        // The heat transfer coefficient becomes PowerTransferCoefficient, with its value in watts
        // per square meter kelvin.
        if (definitionType == SpecTypeId.HeatTransferCoefficient)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerTransferCoefficient);
        // HVAC density, piping density and mass density all share the MassDensity label and the
        // kilograms per cubic meter target.
        if (definitionType == SpecTypeId.HvacDensity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MassDensity);
        if (definitionType == SpecTypeId.HvacEnergy)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Energy);
        if (definitionType == SpecTypeId.HvacFriction)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Friction);
        // HVAC and piping mass flow both become MassPerTime, with values in kilograms per second.
        if (definitionType == SpecTypeId.HvacMassPerTime)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MassPerTime);
        if (definitionType == SpecTypeId.HvacPower)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Power);
        if (definitionType == SpecTypeId.HvacPowerDensity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerPerArea);
        if (definitionType == SpecTypeId.HvacPressure)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Pressure);
        // HVAC and piping roughness are stored as lengths, so both join the Length label and
        // convert to meters.
        if (definitionType == SpecTypeId.HvacRoughness)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // HVAC slope and the general slope get the Slope label, while piping slope gets
        // Percentage. On the value side all three are converted with the Percentage unit, so the
        // same kind of number can carry either label.
        if (definitionType == SpecTypeId.HvacSlope)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Slope);
        if (definitionType == SpecTypeId.HvacTemperature)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Temperature);
        if (definitionType == SpecTypeId.HvacTemperatureDifference)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Temperature);
        // HVAC, piping, structural and general speed all become Velocity, with values in meters
        // per second.
        if (definitionType == SpecTypeId.HvacVelocity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Velocity);
        // HVAC and piping viscosity both become DynamicViscosity and are converted to pascal
        // seconds.
        if (definitionType == SpecTypeId.HvacViscosity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.DynamicViscosity);
        if (definitionType == SpecTypeId.Illuminance)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Illuminance);
        // Isothermal moisture capacity keeps its own label, and its value becomes cubic meters per
        // kilogram.
        if (definitionType == SpecTypeId.IsothermalMoistureCapacity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.IsothermalMoistureCapacity);
        // The general length type is the core of the Length group, converted from Revit's internal
        // feet to meters.
        if (definitionType == SpecTypeId.Length)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // Linear force, its scale variant, the point spring coefficient and weight per unit length
        // all become ForcePerLength, with values in newtons per meter.
        if (definitionType == SpecTypeId.LinearForce)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ForcePerLength);
        if (definitionType == SpecTypeId.LinearForceScale)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ForcePerLength);
        // Linear moment and its scale variant share the LinearMoment label and are converted to
        // newton meters per meter.
        if (definitionType == SpecTypeId.LinearMoment)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.LinearMoment);
        if (definitionType == SpecTypeId.LinearMomentScale)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.LinearMoment);
        // The line spring coefficient is labeled Pressure, and its value side uses pascals, so the
        // label and the unit agree.
        if (definitionType == SpecTypeId.LineSpringCoefficient)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Pressure);
        if (definitionType == SpecTypeId.Luminance)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Luminance);
        // Luminous flux gets the LuminanceFlux label, and luminous intensity below gets
        // LuminanceIntensity. Their values become lumens and candelas.
        if (definitionType == SpecTypeId.LuminousFlux)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.LuminanceFlux);
        if (definitionType == SpecTypeId.LuminousIntensity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.LuminanceIntensity);
        // Mass and piping mass share the Mass label and the kilogram target.
        if (definitionType == SpecTypeId.Mass)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Mass);
        if (definitionType == SpecTypeId.MassDensity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MassDensity);
        if (definitionType == SpecTypeId.MassPerUnitArea)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MassPerUnitArea);
        // Mass per unit length and pipe mass per unit length both become MassPerLength, with
        // values in kilograms per meter.
        if (definitionType == SpecTypeId.MassPerUnitLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MassPerLength);
        // Moment and moment scale share the Moment label, and both are converted to newton meters.
        if (definitionType == SpecTypeId.Moment)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Moment);
        // The moment of inertia is labeled AreaMomentOfInertia, since its value is expressed in
        // meters to the fourth power.
        if (definitionType == SpecTypeId.MomentOfInertia)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.AreaMomentOfInertia);
        if (definitionType == SpecTypeId.MomentScale)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Moment);
        if (definitionType == SpecTypeId.Number)
            return string.Empty;
        // Period and time have separate labels, Period and Time, even though both convert to
        // seconds.
        if (definitionType == SpecTypeId.Period)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Period);
        // Permeability keeps its own label. Its value is converted to nanograms per pascal second
        // square meter rather than to a base unit.
        if (definitionType == SpecTypeId.Permeability)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Permeability);
        // Pipe dimension, insulation thickness and size are all lengths in meters under the Length
        // label.
        if (definitionType == SpecTypeId.PipeDimension)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.PipeInsulationThickness)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.PipeMassPerUnitLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MassPerLength);
        if (definitionType == SpecTypeId.PipeSize)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.PipingDensity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MassDensity);
        if (definitionType == SpecTypeId.PipingFriction)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Friction);
        if (definitionType == SpecTypeId.PipingMass)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Mass);
        if (definitionType == SpecTypeId.PipingMassPerTime)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.MassPerTime);
        if (definitionType == SpecTypeId.PipingPressure)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Pressure);
        if (definitionType == SpecTypeId.PipingRoughness)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // Piping slope is labeled Percentage, unlike HVAC slope and the general slope, which get
        // Slope.
        if (definitionType == SpecTypeId.PipingSlope)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Percentage);
        if (definitionType == SpecTypeId.PipingTemperature)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Temperature);
        if (definitionType == SpecTypeId.PipingTemperatureDifference)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Temperature);
        if (definitionType == SpecTypeId.PipingVelocity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Velocity);
        if (definitionType == SpecTypeId.PipingViscosity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.DynamicViscosity);
        // Piping volume shares the Volume label with general and reinforcement volume, and all of
        // them convert to cubic meters.
        if (definitionType == SpecTypeId.PipingVolume)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Volume);
        if (definitionType == SpecTypeId.PointSpringCoefficient)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ForcePerLength);
        // Power per flow keeps its own label, and its value becomes watts per cubic meter per
        // second.
        if (definitionType == SpecTypeId.PowerPerFlow)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerPerFlow);
        if (definitionType == SpecTypeId.PowerPerLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.PowerPerLength);
        // Pulsation and angular speed share the AngularVelocity label. The value side brings both
        // to radians per second by different routes.
        if (definitionType == SpecTypeId.Pulsation)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.AngularVelocity);
        if (definitionType == SpecTypeId.ReinforcementArea)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Area);
        // Reinforcement area per length and surface area per length both become AreaPerLength,
        // with values in square meters per meter.
        if (definitionType == SpecTypeId.ReinforcementAreaPerUnitLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.AreaPerLength);
        if (definitionType == SpecTypeId.ReinforcementCover)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.ReinforcementLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.ReinforcementSpacing)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.ReinforcementVolume)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Volume);
        // Rotation, rotation angle and site angle join the general Angle label, and every one of
        // them converts to radians.
        if (definitionType == SpecTypeId.Rotation)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Angle);
        // The two rotational spring coefficients get separate labels, one per meter and one not.
        // Both values stay per degree rather than per radian.
        if (definitionType == SpecTypeId.RotationalLineSpringCoefficient)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ForceLengthPerAnglePerMeter);
        if (definitionType == SpecTypeId.RotationalPointSpringCoefficient)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ForceLengthPerAngle);
        if (definitionType == SpecTypeId.RotationAngle)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Angle);
        if (definitionType == SpecTypeId.SectionArea)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Area);
        if (definitionType == SpecTypeId.SectionDimension)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        // The section modulus is labeled Volume because its value is in cubic meters, while the
        // section property just below is labeled Length and converted to meters.
        if (definitionType == SpecTypeId.SectionModulus)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Volume);
        if (definitionType == SpecTypeId.SectionProperty)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.SheetLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.SiteAngle)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Angle);
        if (definitionType == SpecTypeId.Slope)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Slope);
        // Specific heat is relabeled SpecificEnergyCapacity, and its value is converted to joules
        // per gram degree Celsius.
        if (definitionType == SpecTypeId.SpecificHeat)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.SpecificEnergyCapacity);
        // The specific heat of vaporization is labeled EnergyEfficiency, and its value side
        // converts it to joules per kilogram.
        if (definitionType == SpecTypeId.SpecificHeatOfVaporization)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.EnergyEfficiency);
        if (definitionType == SpecTypeId.Speed)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Velocity);
        // Stationing and the stationing interval are distances along an alignment, so both are
        // reported as lengths in meters.
        if (definitionType == SpecTypeId.Stationing)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.StationingInterval)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);
        if (definitionType == SpecTypeId.Stress)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Pressure);
        if (definitionType == SpecTypeId.StructuralFrequency)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Frequency);
        if (definitionType == SpecTypeId.StructuralVelocity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Velocity);
        if (definitionType == SpecTypeId.SurfaceAreaPerUnitLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.AreaPerLength);
        // Each thermal type from here down has its own label of the same name, except that thermal
        // mass and thermal resistance convert to joules per kelvin and square meter kelvins per
        // watt.
        if (definitionType == SpecTypeId.ThermalConductivity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ThermalConductivity);
        if (definitionType == SpecTypeId.ThermalExpansionCoefficient)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ThermalExpansionCoefficient);
        if (definitionType == SpecTypeId.ThermalGradientCoefficientForMoistureCapacity)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ThermalGradientCoefficientForMoistureCapacity);
        if (definitionType == SpecTypeId.ThermalMass)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ThermalMass);
        if (definitionType == SpecTypeId.ThermalResistance)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ThermalResistance);
        // Time is labeled Time and converted to seconds, as is Period, though Period has its own
        // label.
        if (definitionType == SpecTypeId.Time)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Time);
        if (definitionType == SpecTypeId.UnitWeight)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Force);
        if (definitionType == SpecTypeId.Volume)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Volume);
        // The warping constant is labeled WrappingConstant as that member stands, and its value is
        // in meters to the sixth power.
        if (definitionType == SpecTypeId.WarpingConstant)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.WrappingConstant);
        // Wattage joins the Power label with the other power and load types, and its value becomes
        // watts.
        if (definitionType == SpecTypeId.Wattage)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Power);
        if (definitionType == SpecTypeId.Weight)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Force);
        if (definitionType == SpecTypeId.WeightPerUnitLength)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.ForcePerLength);
        // Wire diameter is the last listed length type. Anything after it falls through to the
        // empty label.
        if (definitionType == SpecTypeId.WireDiameter)
            return EnumTranslator.GetEnumMemberValue(CyvovioSpec.Length);

        // Any type not listed, including types added in later API releases, ends up here with no
        // spec.
        return string.Empty;
    }

    /// <summary>
    /// Returns one CyvovioUnit that pairs the converted number with its label. A measurable type
    /// listed only on the value side comes back in metric with an empty Spec. A measurable type
    /// listed in neither chain comes back in Revit internal units with an empty Spec.
    /// </summary>
    public CyvovioUnit ConvertToCyvovioUnit(Definition definition, double value)
    {
        // The value is converted before the label is looked up. A null definition therefore throws
        // here, before the null guard in ConvertRevitSpecToCyvovioSpec can run.
        var convertedValue = ConvertToCyvovioInternalUnit(definition, value);
        // The label is looked up from the same definition, so Spec and Value always describe the
        // same data type.
        var convertedSpec = ConvertRevitSpecToCyvovioSpec(definition);
        return new CyvovioUnit { Value = convertedValue, Spec = convertedSpec };
    }

    /// <summary>
    /// Each branch hands the stored number to UnitUtils.ConvertFromInternalUnits with one fixed
    /// target unit, and a few branches rescale the result afterward. The target units are what give
    /// the labels their meaning, so changing a unit here changes what every value with that label
    /// represents.
    /// </summary>
    public double ConvertToCyvovioInternalUnit(Definition definition, double value)
    {
        ForgeTypeId definitionType = definition.GetDataType();

        // Only measurable specs reach the branch chain below. Everything else returns its raw
        // number, so a yes/no value of 1 stays 1 and an integer stays as stored.
        if (!UnitUtils.IsMeasurableSpec(definitionType))
        {
            return value;
        }

        //work from top of this list https://www.revitapidocs.com/2025/7e986744-3b2d-0e2b-004e-a93b144d9cae.htm
        if (definitionType == SpecTypeId.Acceleration)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.MetersPerSecondSquared);
        // Air flow and the general flow type both end up in cubic meters per second.
        if (definitionType == SpecTypeId.AirFlow)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMetersPerSecond);
        if (definitionType == SpecTypeId.AirFlowDensity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMetersPerHourSquareMeter);
        // The value is first converted to liters per second per kilowatt and then divided by 1000.
        // For example, a value that converts to 5 is returned as 0.005.
        if (definitionType == SpecTypeId.AirFlowDividedByCoolingLoad)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.LitersPerSecondKilowatt) / 1000;
        if (definitionType == SpecTypeId.AirFlowDividedByVolume)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMetersPerHourCubicMeter);
        // Revit stores angles internally in radians, so this conversion leaves the number as it
        // is: 1.5708 stays 1.5708.
        if (definitionType == SpecTypeId.Angle)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Radians);


        // Revolutions per second times 2π gives radians per second. For example, 1 rev/s becomes
        // about 6.2832, the same unit that pulsation is converted to directly.
        if (definitionType == SpecTypeId.AngularSpeed)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.RevolutionsPerSecond) * 2 * Math.PI;
        if (definitionType == SpecTypeId.ApparentPower)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Watts);
        // Revit stores areas in square feet. For example, 100 square feet becomes 9.290304 square
        // meters.
        if (definitionType == SpecTypeId.Area)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeters);
        // The divisor stays in kilowatts for both area-per-load types, while power values
        // elsewhere come out in watts.
        if (definitionType == SpecTypeId.AreaDividedByCoolingLoad)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMetersPerKilowatt);
        if (definitionType == SpecTypeId.AreaDividedByHeatingLoad)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMetersPerKilowatt);
        if (definitionType == SpecTypeId.AreaForce)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Pascals);
        if (definitionType == SpecTypeId.AreaForceScale)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Pascals);
        // The area spring coefficient and both friction types convert to pascals per meter.
        if (definitionType == SpecTypeId.AreaSpringCoefficient)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.PascalsPerMeter);
        // Bar diameter, like every length type below, converts from internal feet to meters, so 1
        // foot becomes 0.3048.
        if (definitionType == SpecTypeId.BarDiameter)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.CableTraySize)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.ColorTemperature)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kelvin);
        if (definitionType == SpecTypeId.ConduitSize)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.CoolingLoad)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Watts);
        if (definitionType == SpecTypeId.CoolingLoadDividedByArea)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerSquareMeter);
        if (definitionType == SpecTypeId.CoolingLoadDividedByVolume)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerCubicMeter);
        // Only the area part changes here. A cost per square foot becomes a cost per square meter,
        // in the same currency.
        if (definitionType == SpecTypeId.CostPerArea)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CurrencyPerSquareMeter);
        if (definitionType == SpecTypeId.CostRateEnergy)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CurrencyPerWattHour);
        if (definitionType == SpecTypeId.CostRatePower)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CurrencyPerWatt);
        if (definitionType == SpecTypeId.CrackWidth)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.CrossSection)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeters);
        // Currency has no physical dimension, so the conversion does not change the amount's
        // currency.
        if (definitionType == SpecTypeId.Currency)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Currency);
        if (definitionType == SpecTypeId.Current)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Amperes);
        // A custom type has no known unit. Its number is passed through untouched, which matches
        // the empty label on the spec side.
        if (definitionType == SpecTypeId.Custom)
            return value;
        if (definitionType == SpecTypeId.DecimalSheetLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        // Demand factor, factor and all three slope types are converted with the Percentage unit.
        if (definitionType == SpecTypeId.DemandFactor)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Percentage);
        if (definitionType == SpecTypeId.Diffusivity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMetersPerSecond);
        if (definitionType == SpecTypeId.Displacement)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.Distance)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.DuctInsulationThickness)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.DuctLiningThickness)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.DuctSize)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.Efficacy)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.LumensPerWatt);
        if (definitionType == SpecTypeId.ElectricalFrequency)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Hertz);
        if (definitionType == SpecTypeId.ElectricalPotential)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Volts);
        if (definitionType == SpecTypeId.ElectricalPower)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Watts);
        if (definitionType == SpecTypeId.ElectricalPowerDensity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerSquareMeter);
        // Resistivity comes out in ohm meters, the base unit that matches its label.
        if (definitionType == SpecTypeId.ElectricalResistivity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.OhmMeters);
        if (definitionType == SpecTypeId.ElectricalTemperature)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kelvin);
        if (definitionType == SpecTypeId.ElectricalTemperatureDifference)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kelvin);
        // Energy and HVAC energy both end up in joules.
        if (definitionType == SpecTypeId.Energy)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Joules);
        if (definitionType == SpecTypeId.Factor)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Percentage);
        if (definitionType == SpecTypeId.Flow)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMetersPerSecond);
        // Flow per power becomes cubic meters per watt-second, a base-unit combination.
        if (definitionType == SpecTypeId.FlowPerPower)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMetersPerWattSecond);
        if (definitionType == SpecTypeId.Force)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Newtons);
        if (definitionType == SpecTypeId.ForceScale)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Newtons);
        // Heat capacity per area becomes joules per square meter kelvin.
        if (definitionType == SpecTypeId.HeatCapacityPerArea)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.JoulesPerSquareMeterKelvin);
        if (definitionType == SpecTypeId.HeatGain)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Watts);
        if (definitionType == SpecTypeId.HeatingLoad)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Watts);
        if (definitionType == SpecTypeId.HeatingLoadDividedByArea)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerSquareMeter);
        if (definitionType == SpecTypeId.HeatingLoadDividedByVolume)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerCubicMeter);
        if (definitionType == SpecTypeId.HeatTransferCoefficient)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerSquareMeterKelvin);
        // HVAC density converts to kilograms per cubic meter, the same target as mass density and
        // piping density.
        if (definitionType == SpecTypeId.HvacDensity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerCubicMeter);
        if (definitionType == SpecTypeId.HvacEnergy)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Joules);
        if (definitionType == SpecTypeId.HvacFriction)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.PascalsPerMeter);
        if (definitionType == SpecTypeId.HvacMassPerTime)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerSecond);
        if (definitionType == SpecTypeId.HvacPower)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Watts);
        if (definitionType == SpecTypeId.HvacPowerDensity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerSquareMeter);
        if (definitionType == SpecTypeId.HvacPressure)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Pascals);
        if (definitionType == SpecTypeId.HvacRoughness)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        // HVAC slope is converted to a percentage, as are the general slope and piping slope.
        if (definitionType == SpecTypeId.HvacSlope)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Percentage);
        // Every temperature and temperature difference type targets Kelvin, so no Celsius or
        // Fahrenheit values leave this method.
        if (definitionType == SpecTypeId.HvacTemperature)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kelvin);
        if (definitionType == SpecTypeId.HvacTemperatureDifference)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kelvin);
        if (definitionType == SpecTypeId.HvacVelocity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.MetersPerSecond);
        if (definitionType == SpecTypeId.HvacViscosity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.PascalSeconds);
        if (definitionType == SpecTypeId.Illuminance)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Lux);
        // Isothermal moisture capacity becomes cubic meters per kilogram.
        if (definitionType == SpecTypeId.IsothermalMoistureCapacity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMetersPerKilogram);
        // For example, a stored length of 10 feet becomes 3.048 meters.
        if (definitionType == SpecTypeId.Length)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.LinearForce)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NewtonsPerMeter);
        if (definitionType == SpecTypeId.LinearForceScale)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NewtonsPerMeter);
        if (definitionType == SpecTypeId.LinearMoment)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NewtonMetersPerMeter);
        if (definitionType == SpecTypeId.LinearMomentScale)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NewtonMetersPerMeter);
        // The line spring coefficient targets pascals, which matches its Pressure label.
        if (definitionType == SpecTypeId.LineSpringCoefficient)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Pascals);
        if (definitionType == SpecTypeId.Luminance)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CandelasPerSquareMeter);
        if (definitionType == SpecTypeId.LuminousFlux)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Lumens);
        if (definitionType == SpecTypeId.LuminousIntensity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Candelas);
        if (definitionType == SpecTypeId.Mass)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kilograms);
        if (definitionType == SpecTypeId.MassDensity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerCubicMeter);
        if (definitionType == SpecTypeId.MassPerUnitArea)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerSquareMeter);
        if (definitionType == SpecTypeId.MassPerUnitLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerMeter);
        if (definitionType == SpecTypeId.Moment)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NewtonMeters);
        // Meters to the fourth power: 1 ft⁴ becomes 0.3048⁴, about 0.0086310 m⁴.
        if (definitionType == SpecTypeId.MomentOfInertia)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.MetersToTheFourthPower);
        if (definitionType == SpecTypeId.MomentScale)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NewtonMeters);
        // Unitless numbers are returned exactly as stored, matching the Number label.
        if (definitionType == SpecTypeId.Number)
            return value;
        if (definitionType == SpecTypeId.Period)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Seconds);
        // Permeability targets nanograms per pascal second square meter, a scaled unit rather than
        // a base unit.
        if (definitionType == SpecTypeId.Permeability)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NanogramsPerPascalSecondSquareMeter);
        if (definitionType == SpecTypeId.PipeDimension)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.PipeInsulationThickness)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.PipeMassPerUnitLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerMeter);
        if (definitionType == SpecTypeId.PipeSize)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.PipingDensity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerCubicMeter);
        if (definitionType == SpecTypeId.PipingFriction)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.PascalsPerMeter);
        if (definitionType == SpecTypeId.PipingMass)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kilograms);
        if (definitionType == SpecTypeId.PipingMassPerTime)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerSecond);
        if (definitionType == SpecTypeId.PipingPressure)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Pascals);
        if (definitionType == SpecTypeId.PipingRoughness)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.PipingSlope)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Percentage);
        if (definitionType == SpecTypeId.PipingTemperature)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kelvin);
        if (definitionType == SpecTypeId.PipingTemperatureDifference)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Kelvin);
        if (definitionType == SpecTypeId.PipingVelocity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.MetersPerSecond);
        if (definitionType == SpecTypeId.PipingViscosity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.PascalSeconds);
        // Revit stores volumes in cubic feet. For example, 1 cubic foot becomes 0.028316846592
        // cubic meters.
        if (definitionType == SpecTypeId.PipingVolume)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMeters);
        if (definitionType == SpecTypeId.PointSpringCoefficient)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NewtonsPerMeter);
        if (definitionType == SpecTypeId.PowerPerFlow)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerCubicMeterPerSecond);
        if (definitionType == SpecTypeId.PowerPerLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerMeter);
        // Pulsation converts straight to radians per second, while angular speed reaches the same
        // unit through revolutions and 2π.
        if (definitionType == SpecTypeId.Pulsation)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.RadiansPerSecond);
        if (definitionType == SpecTypeId.ReinforcementArea)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeters);
        if (definitionType == SpecTypeId.ReinforcementAreaPerUnitLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMetersPerMeter);
        if (definitionType == SpecTypeId.ReinforcementCover)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.ReinforcementLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.ReinforcementSpacing)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.ReinforcementVolume)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMeters);
        if (definitionType == SpecTypeId.Rotation)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Radians);
        // Kilonewton meters are multiplied by 1000 to give newton meters, but the angle stays in
        // degrees. For example, 2 becomes 2000 newton meters per degree per meter.
        if (definitionType == SpecTypeId.RotationalLineSpringCoefficient)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilonewtonMetersPerDegreePerMeter) * 1000;
        // The same ×1000 step without the per-meter part: 3 kN·m per degree becomes 3000 N·m per
        // degree.
        if (definitionType == SpecTypeId.RotationalPointSpringCoefficient)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilonewtonMetersPerDegree) * 1000;
        if (definitionType == SpecTypeId.RotationAngle)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Radians);
        if (definitionType == SpecTypeId.SectionArea)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeters);
        if (definitionType == SpecTypeId.SectionDimension)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        // The section modulus becomes cubic meters, which matches its Volume label.
        if (definitionType == SpecTypeId.SectionModulus)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMeters);
        // The section property is converted as a plain length, in meters.
        if (definitionType == SpecTypeId.SectionProperty)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.SheetLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.SiteAngle)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Radians);
        if (definitionType == SpecTypeId.Slope)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Percentage);
        // Specific heat targets joules per gram degree Celsius, with no scaling step after the
        // conversion.
        if (definitionType == SpecTypeId.SpecificHeat)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.JoulesPerGramDegreeCelsius);
        // Joules per gram times 1000 gives joules per kilogram. For example, 2257 J/g becomes
        // 2257000.
        if (definitionType == SpecTypeId.SpecificHeatOfVaporization)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.JoulesPerGram) * 1000;
        if (definitionType == SpecTypeId.Speed)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.MetersPerSecond);
        if (definitionType == SpecTypeId.Stationing)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.StationingInterval)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        if (definitionType == SpecTypeId.Stress)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Pascals);
        if (definitionType == SpecTypeId.StructuralFrequency)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Hertz);
        if (definitionType == SpecTypeId.StructuralVelocity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.MetersPerSecond);
        if (definitionType == SpecTypeId.SurfaceAreaPerUnitLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMetersPerMeter);
        if (definitionType == SpecTypeId.ThermalConductivity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.WattsPerMeterKelvin);
        // The thermal expansion coefficient targets micrometers per meter degree Celsius, a scaled
        // unit rather than a base unit.
        if (definitionType == SpecTypeId.ThermalExpansionCoefficient)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.MicrometersPerMeterDegreeCelsius);
        if (definitionType == SpecTypeId.ThermalGradientCoefficientForMoistureCapacity)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.KilogramsPerKilogramKelvin);
        if (definitionType == SpecTypeId.ThermalMass)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.JoulesPerKelvin);
        if (definitionType == SpecTypeId.ThermalResistance)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeterKelvinsPerWatt);
        // Time and period both convert to seconds.
        if (definitionType == SpecTypeId.Time)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Seconds);
        if (definitionType == SpecTypeId.UnitWeight)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Newtons);
        if (definitionType == SpecTypeId.Volume)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMeters);
        // The warping constant becomes meters to the sixth power, so 1 ft⁶ becomes 0.3048⁶ m⁶.
        if (definitionType == SpecTypeId.WarpingConstant)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.MetersToTheSixthPower);
        if (definitionType == SpecTypeId.Wattage)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Watts);
        if (definitionType == SpecTypeId.Weight)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Newtons);
        if (definitionType == SpecTypeId.WeightPerUnitLength)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.NewtonsPerMeter);
        if (definitionType == SpecTypeId.WireDiameter)
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);

        // A measurable type with no branch is returned unchanged in Revit internal units. The
        // label side also returns empty for it, so the raw number carries no spec.
        return value;
    }
}
