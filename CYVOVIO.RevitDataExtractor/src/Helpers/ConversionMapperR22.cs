/*
 * Implements IConversionMapper with every method throwing NotImplementedException, so any
 * conversion call made through this mapper ends in an exception instead of a value.
 */
using Autodesk.Revit.DB;
using Nice3point.Revit.Extensions;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
    public class ConversionMapperR22: IConversionMapper
    {
        public double ConvertToCyvovioInternalUnit(Definition definition, double value)
        {
            throw new NotImplementedException("Wrong revit version");
        }

        public CyvovioUnit ConvertToCyvovioUnit(Definition definition, double value)
        {
            throw new NotImplementedException("Wrong revit version");
        }

        /// <summary>
        /// Unlike the two methods above, this throws with no message.
        /// </summary>
        public string ConvertRevitSpecToCyvovioSpec(Definition definition)
        {
            throw new NotImplementedException();
        }
    }
}
