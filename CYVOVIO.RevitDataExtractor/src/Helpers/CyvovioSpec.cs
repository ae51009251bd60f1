/*
 * Names the physical or data kinds that parameter values are classed under, each with an
 * EnumMember string equal to its member name. That string form lines up with
 * IConversionMapper.ConvertRevitSpecToCyvovioSpec, which hands specs back as strings. The enum
 * carries no converter attribute of its own. Whether JSON holds the EnumMember text or the number
 * therefore depends on the serializer settings in use; StringEnumConverter and
 * DataContractSerializer both honor EnumMember.
 */
using System.Runtime.Serialization;

namespace CYVOVIO.RevitDataExtractor.Helpers;

/// <summary>
/// No member is given an explicit value, so numbering starts at zero with Acceleration and rises by
/// one in declaration order.
/// </summary>
public enum CyvovioSpec
{
    /// <summary>
    /// Acceleration is also default(CyvovioSpec), so an unset spec field reads as Acceleration
    /// rather than as an unknown marker.
    /// </summary>
    [EnumMember(Value = "Acceleration")]
    Acceleration,

    [EnumMember(Value = "Angle")]
    Angle,

    [EnumMember(Value = "AngularVelocity")]
    AngularVelocity,

    [EnumMember(Value = "Area")]
    Area,

    [EnumMember(Value = "AreaDividedByPower")]
    AreaDividedByPower,

    [EnumMember(Value = "AreaMomentOfInertia")]
    AreaMomentOfInertia,

    [EnumMember(Value = "AreaPerLength")]
    AreaPerLength,

    /// <summary>
    /// Boolean, Integer, Image, MaterialId, Number and Text sit among the physical quantities, so
    /// the set also classes values that carry no measured unit.
    /// </summary>
    [EnumMember(Value = "Boolean")]
    Boolean,

    [EnumMember(Value = "Currency")]
    Currency,

    [EnumMember(Value = "CurrencyPerArea")]
    CurrencyPerArea,

    [EnumMember(Value = "CurrencyRateEnergy")]
    CurrencyRateEnergy,

    [EnumMember(Value = "CurrencyRatePower")]
    CurrencyRatePower,

    [EnumMember(Value = "Current")]
    Current,

    [EnumMember(Value = "Diffusivity")]
    Diffusivity,

    [EnumMember(Value = "DynamicViscosity")]
    DynamicViscosity,

    [EnumMember(Value = "Efficacy")]
    Efficacy,

    /// <summary>
    /// ElectricResistivity and ElectricalResistivity are separate members with separate numbers and
    /// strings, so a mapper has to pick one of them explicitly.
    /// </summary>
    [EnumMember(Value = "ElectricResistivity")]
    ElectricResistivity,

    [EnumMember(Value = "ElectricalPotential")]
    ElectricalPotential,

    [EnumMember(Value = "ElectricalResistivity")]
    ElectricalResistivity,

    [EnumMember(Value = "Energy")]
    Energy,

    [EnumMember(Value = "EnergyCapacityPerArea")]
    EnergyCapacityPerArea,

    [EnumMember(Value = "EnergyEfficiency")]
    EnergyEfficiency,

    [EnumMember(Value = "Flow")]
    Flow,

    [EnumMember(Value = "FlowDensity")]
    FlowDensity,

    [EnumMember(Value = "FlowDividedByEnergy")]
    FlowDividedByEnergy,

    [EnumMember(Value = "FlowDividedPerVolume")]
    FlowDividedPerVolume,

    [EnumMember(Value = "FlowPerPower")]
    FlowPerPower,

    [EnumMember(Value = "Force")]
    Force,

    [EnumMember(Value = "Frequency")]
    Frequency,

    [EnumMember(Value = "Friction")]
    Friction,

    [EnumMember(Value = "Illuminance")]
    Illuminance,

    [EnumMember(Value = "Image")]
    Image,

    [EnumMember(Value = "Integer")]
    Integer,

    [EnumMember(Value = "IsothermalMoistureCapacity")]
    IsothermalMoistureCapacity,

    [EnumMember(Value = "Length")]
    Length,

    /// <summary>
    /// Declaration order is not alphabetical: ForcePerLength follows Length, and the two
    /// force-length-per-angle members sit after Pressure. Numeric values cannot be inferred from
    /// the names' sort order.
    /// </summary>
    [EnumMember(Value = "ForcePerLength")]
    ForcePerLength,

    [EnumMember(Value = "LinearMassDensity")]
    LinearMassDensity,

    [EnumMember(Value = "LinearMoment")]
    LinearMoment,

    [EnumMember(Value = "Luminance")]
    Luminance,

    [EnumMember(Value = "LuminanceFlux")]
    LuminanceFlux,

    [EnumMember(Value = "LuminanceIntensity")]
    LuminanceIntensity,

    [EnumMember(Value = "Mass")]
    Mass,

    [EnumMember(Value = "MassDensity")]
    MassDensity,

    [EnumMember(Value = "MassPerLength")]
    MassPerLength,

    [EnumMember(Value = "MassPerTime")]
    MassPerTime,

    [EnumMember(Value = "MassPerUnitArea")]
    MassPerUnitArea,

    [EnumMember(Value = "MaterialId")]
    MaterialId,

    [EnumMember(Value = "Moment")]
    Moment,

    [EnumMember(Value = "Number")]
    Number,

    [EnumMember(Value = "Percentage")]
    Percentage,

    [EnumMember(Value = "Period")]
    Period,

    [EnumMember(Value = "Permeability")]
    Permeability,

    [EnumMember(Value = "Power")]
    Power,

    [EnumMember(Value = "PowerPerArea")]
    PowerPerArea,

    [EnumMember(Value = "PowerPerFlow")]
    PowerPerFlow,

    [EnumMember(Value = "PowerPerLength")]
    PowerPerLength,

    [EnumMember(Value = "PowerPerVolume")]
    PowerPerVolume,

    [EnumMember(Value = "PowerTransferCoefficient")]
    PowerTransferCoefficient,

    [EnumMember(Value = "Pressure")]
    Pressure,

    [EnumMember(Value = "ForceLengthPerAnglePerMeter")]
    ForceLengthPerAnglePerMeter,

    [EnumMember(Value = "ForceLengthPerAngle")]
    ForceLengthPerAngle,

    [EnumMember(Value = "Slope")]
    Slope,

    [EnumMember(Value = "SpecificEnergyCapacity")]
    SpecificEnergyCapacity,

    [EnumMember(Value = "Temperature")]
    Temperature,

    [EnumMember(Value = "Text")]
    Text,

    [EnumMember(Value = "ThermalConductivity")]
    ThermalConductivity,

    [EnumMember(Value = "ThermalExpansionCoefficient")]
    ThermalExpansionCoefficient,

    [EnumMember(Value = "ThermalGradientCoefficientForMoistureCapacity")]
    ThermalGradientCoefficientForMoistureCapacity,

    [EnumMember(Value = "ThermalMass")]
    ThermalMass,

    [EnumMember(Value = "ThermalResistance")]
    ThermalResistance,

    [EnumMember(Value = "Time")]
    Time,

    [EnumMember(Value = "Velocity")]
    Velocity,

    [EnumMember(Value = "Volume")]
    Volume,

    [EnumMember(Value = "WrappingConstant")]
    WrappingConstant,

    /// <summary>
    /// Normal is the last member. Appending new specs after it keeps every existing numeric value,
    /// while inserting one elsewhere shifts all later ones.
    /// </summary>
    [EnumMember(Value = "Normal")]
    Normal,
}
