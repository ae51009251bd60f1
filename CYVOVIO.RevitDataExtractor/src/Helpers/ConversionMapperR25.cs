/*
 * Implements IConversionMapper with three members that each throw NotImplementedException with the
 * message "Wrong revit version", so every conversion requested through this mapper ends in that
 * exception.
 */
using Autodesk.Revit.DB;
using System;

namespace CYVOVIO.RevitDataExtractor.Helpers;

public class ConversionMapperR25 : IConversionMapper
{
    public string ConvertRevitSpecToCyvovioSpec(Definition definition)
    {
        throw new NotImplementedException("Wrong revit version");
    }

    public double ConvertToCyvovioInternalUnit(Definition definition, double value)
    {
        throw new NotImplementedException("Wrong revit version");
    }

    public CyvovioUnit ConvertToCyvovioUnit(Definition definition, double value)
    {
        throw new NotImplementedException("Wrong revit version");
    }
}
