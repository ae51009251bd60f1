/*
 * Contract for a named source that yields extracted Element records.
 */
namespace CYVOVIO.RevitDataExtractor.DataExtractions;

public interface IDataExtractor
{
    public IEnumerable<Element> Extract();

    public string ExtractorName { get; }

}
