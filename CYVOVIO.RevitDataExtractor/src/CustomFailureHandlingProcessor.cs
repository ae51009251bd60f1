using Autodesk.Revit.DB;

namespace CYVOVIO.RevitDataExtractor;

/// <summary>
/// Registered at startup for the failures still left after the FailuresProcessing event: warnings
/// are deleted and failures with resolutions get their default resolution, as OnFailuresProcessing
/// does.
/// </summary>
public class CustomFailureHandlingProcessor : IFailuresProcessor
{
    public void Dismiss(Document document)
    {
    }

    public FailureProcessingResult ProcessFailures(FailuresAccessor data)
    {
        data.DeleteAllWarnings();

        var resolvable = data.GetFailureMessages()
            .Where(failure => failure.HasResolutions())
            .ToList();

        if (!resolvable.Any())
            return FailureProcessingResult.Continue;

        data.ResolveFailures(resolvable);
        return FailureProcessingResult.ProceedWithCommit;
    }
}
