/*
 * Logs each failure message Revit reports for a transaction, then lets Revit carry on with its own
 * failure handling. TransactionManager attaches it to every transaction it creates, so failures
 * raised at commit end up in the log. Each entry pairs the description text with the failure
 * definition GUID, rewritten as a comma-separated list of hex literals.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;

namespace VelleVia.Commands.RevitAsync.Helpers
{
    public class CyvovioFailurePreprocessor : IFailuresPreprocessor
    {
        private readonly ILogger _logger;

        public CyvovioFailurePreprocessor(ILogger logger)
        {
            _logger = logger;
        }

        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            IList<FailureMessageAccessor> fma = failuresAccessor.GetFailureMessages();

            foreach (FailureMessageAccessor failureMessageAccessor in fma)
            {
                FailureDefinitionId failureId = failureMessageAccessor.GetFailureDefinitionId();
                // The GUID is rewritten as source-style literals rather than the usual hyphenated
                // text.
                string guidString = GetBuiltInFailuresGuid(failureId.Guid);
                _logger.Error("{Guid} - {DescriptionText}", guidString,
                    failureMessageAccessor.GetDescriptionText());
            }

            // Continue leaves every message in place; nothing is deleted or resolved here.
            return FailureProcessingResult.Continue;
        }

        /// <summary>
        /// Splits the 32 hex digits into groups of 8, 4, 4 and then eight of 2. This matches the
        /// int, short, short and eight-byte layout of a Guid, so
        /// 00112233-4455-6677-8899-aabbccddeeff becomes "0x00112233, 0x4455, 0x6677, 0x88, 0x99,
        /// ..., 0xff".
        /// </summary>
        private string GetBuiltInFailuresGuid(Guid guid)
        {
            List<int> guidSegmentsLength = new List<int>();
            guidSegmentsLength.Add(8);
            guidSegmentsLength.Add(4);
            guidSegmentsLength.Add(4);
            guidSegmentsLength.Add(2);
            guidSegmentsLength.Add(2);
            guidSegmentsLength.Add(2);
            guidSegmentsLength.Add(2);
            guidSegmentsLength.Add(2);
            guidSegmentsLength.Add(2);
            guidSegmentsLength.Add(2);
            guidSegmentsLength.Add(2);

            StringBuilder sb = new StringBuilder();
            int startIndex = 0;
            // Guid.ToString() yields 36 characters with four hyphens, so removing them leaves
            // exactly the 32 digits the segment lengths add up to.
            string guidString = guid.ToString().Replace("-", string.Empty);

            foreach (int length in guidSegmentsLength)
            {
                string guidSegment = guidString.Substring(startIndex, length);
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.AppendFormat("0x" + guidSegment);
                startIndex += length;
            }

            return sb.ToString();
        }
    }
}
