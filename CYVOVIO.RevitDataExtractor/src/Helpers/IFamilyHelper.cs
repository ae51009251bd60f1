/*
 * Declares a lookup of a Revit Family's host as text.
 */
using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Helpers;

public interface IFamilyHelper
{
    string GetFamilyHost(Family family);
}
