using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace CYVOVIO.RevitDataExtractor.Providers
{
    /// <summary>
    /// Holds the documents that the rest of the extractor reads from. It does not fetch them
    /// itself, so Reset must be called before either property returns anything but null.
    /// </summary>
    public class DocumentProvider : IDocumentProvider
    {
        #region Public Properties
        /// <summary>
        /// Null until Reset has run, and after that it is exactly what the caller passed in,
        /// including null.
        /// </summary>
        public Document ActiveRevitDocument { get; private set; }

        /// <summary>
        /// Returns all available documents in RevitApplication
        /// </summary>
        public IEnumerable<Document> AllDocuments { get; private set; }

        #endregion
        
        #region Public Methods
        /// <summary>
        /// Resets the Active Revit Document and Collection of all available RevitDocuments
        /// </summary>
        /// <param name="activeRevitDocument">Active revit document</param>
        /// <param name="allDocuments">All available revit document</param>
        public void Reset(Document activeRevitDocument, IEnumerable<Document> allDocuments)
        {
            // Both values are stored as given, with no checks. The active document is not
            // guaranteed to appear in AllDocuments.
            ActiveRevitDocument = activeRevitDocument;
            // The sequence is kept as a reference, not copied. A lazy sequence is evaluated again
            // on each enumeration, so it can reflect later changes in whatever it was built from.
            AllDocuments = allDocuments;
        } 
        #endregion
    }
}
