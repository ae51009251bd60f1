/*
 * Implements IConversionMapper so that each of its three members throws NotImplementedException,
 * and any spec or unit conversion routed through this mapper fails at the call.
 */
using Autodesk.Revit.DB;
using System;

namespace CYVOVIO.RevitDataExtractor.Helpers;

public class ConversionMapperR23 : IConversionMapper
{
    public double ConvertToCyvovioInternalUnit(Definition definition, double value)
    {
        throw new NotImplementedException("Wrong revit version");
    }

    public CyvovioUnit ConvertToCyvovioUnit(Definition definition, double value)
    {
        throw new NotImplementedException("Wrong revit version");
    }
    public string ConvertRevitSpecToCyvovioSpec(Definition definition)
    {
        // Unlike the other two members, this throw carries no message.
        throw new NotImplementedException();
    }
}
