/*
 * Holds the active Revit document and the full document set; Reset supplies both together.
 */
using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor.Providers;

public interface IDocumentProvider
{
    Document ActiveRevitDocument { get; }
    IEnumerable<Document> AllDocuments { get; }
    void Reset(Document activeRevitDocument, IEnumerable<Document> allDocuments);
}
