namespace VelleVia.ViewModels.Models;

/// <summary>
/// The view-ready form of the rule results, built by the results view (not in this code).
/// </summary>
public class ResultsData
{
}
