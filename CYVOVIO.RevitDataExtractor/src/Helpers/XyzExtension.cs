/*
 * Turns Revit XYZ values into the exporter's own three-part vector: positions are converted from
 * Revit internal units to meters, and normal vector components are kept unchanged.
 */
using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Helpers;

public static class XyzExtension
{
    public static Xyz CreateCyvovioXyzInMeters(this XYZ xyz)
    {
        // Each axis is converted from internal feet, so 1.0 becomes 0.3048 meters.
        return new Xyz
        {
            X = CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(xyz.X, UnitTypeId.Meters)),
            Y = CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(xyz.Y, UnitTypeId.Meters)),
            Z = CyvovioUnit.Create(CyvovioSpec.Length, UnitUtils.ConvertFromInternalUnits(xyz.Z, UnitTypeId.Meters))
        };
    }

    /// <summary>
    /// No unit conversion or normalizing is applied; each component is stored as given.
    /// </summary>
    public static Xyz CreateCyvovioXyzNormalVector(this XYZ xyz)
    {
        return new Xyz
        {
            X = CyvovioUnit.Create(CyvovioSpec.Normal, xyz.X),
            Y = CyvovioUnit.Create(CyvovioSpec.Normal, xyz.Y),
            Z = CyvovioUnit.Create(CyvovioSpec.Normal, xyz.Z)
        };
    }

    public class Xyz
    {
        public CyvovioUnit X { get; set; }
        public CyvovioUnit Y { get; set; }
        public CyvovioUnit Z { get; set; }
    }
}
