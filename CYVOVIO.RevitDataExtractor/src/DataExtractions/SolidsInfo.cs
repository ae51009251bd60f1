/*
 * Holds the list of distinct solids found for one family symbol.
 */
using System.Collections.Generic;

namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public class SolidsInfo
{
    public List<SolidInfo> Solids { get; } = [];
}
