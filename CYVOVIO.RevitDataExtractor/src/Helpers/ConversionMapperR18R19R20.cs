/*
 * Satisfies IConversionMapper without converting anything: each of its three methods throws
 * NotImplementedException, so any call through this mapper fails at once.
 */
using Autodesk.Revit.DB;
using System;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
    public class ConversionMapperR18R19R20 : IConversionMapper
    {
        public string ConvertRevitSpecToCyvovioSpec(Definition definition)
        {
            throw new NotImplementedException("Wrong revit version");
        }

        public double ConvertToCyvovioInternalUnit(Definition definition, double value)
        {
            throw new NotImplementedException("Wrong revit version");
        }

        /// <summary>
        /// The definition and value arguments are never read, and no CyvovioUnit is ever returned.
        /// </summary>
        public CyvovioUnit ConvertToCyvovioUnit(Definition definition, double value)
        {
            throw new NotImplementedException("Wrong revit version");
        }
    }
}
