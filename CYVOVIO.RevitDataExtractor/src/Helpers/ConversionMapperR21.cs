/*
 * Implements the conversion mapper contract without converting anything: each of its three members
 * throws NotImplementedException, so any caller using this mapper gets an exception instead of a
 * value.
 */
using System;
using Autodesk.Revit.DB;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
    public class ConversionMapperR21 : IConversionMapper
    {

        /// <summary>
        /// Neither argument is read, so a null definition raises the same exception.
        /// </summary>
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
            throw new NotImplementedException();
        }
    }
}
