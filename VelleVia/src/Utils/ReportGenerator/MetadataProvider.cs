using System.Threading.Tasks;
using Jsonata.Net.Native.Json;
using Newtonsoft.Json;

namespace VelleVia.Utils.ReportGenerator;

/// <summary>
/// Builds the data a report template's {{ }} placeholders read: MetaData holds the active project,
/// the open model and the totals and rule list of the last validation; AllData holds the same and
/// the full rule results (RuleResults, with every element's result).
/// </summary>
public class MetadataProvider : IMetadataProvider
{
    private readonly IRuleResultsProvider _ruleResultsProvider;

    public MetadataProvider(IRuleResultsProvider ruleResultsProvider)
    {
        _ruleResultsProvider = ruleResultsProvider;
    }

    public JObject? MetaData { get; private set; }

    public JObject? AllData { get; private set; }

    public Task CreateMetaData()
    {
        var ruleResults = _ruleResultsProvider.RuleResults ?? [];
        var project = AssistData.ActiveProject;
        var metaData = Newtonsoft.Json.Linq.JObject.FromObject(new
        {
            ProjectId = project?.Id,
            ProjectName = project?.Name,
            ProjectDescription = project?.Description,
            Analyses = project?.Analyses.Select(a => a.Name).ToList(),
            ModelGuid = AssistData.RevitModelGuid,
            ModelName = AssistData.RevitModelName,
            AssistData.RevitVersion,
            PluginVersion = VelleViaConstants.Version,
            Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
            RuleCount = ruleResults.Count,
            FoundElements = ruleResults.Sum(r => r.FoundElements),
            ErrorCount = ruleResults.Sum(r => r.ErrorCount),
            Rules = ruleResults.Select(r => new
            {
                r.RuleName,
                RuleImpact = r.RuleImpact.ToString(),
                Priority = r.Priority.ToString(),
                r.FoundElements,
                r.ErrorCount
            }).ToList()
        });
        MetaData = (JObject)JToken.Parse(metaData.ToString(Formatting.None));

        metaData["RuleResults"] = new Newtonsoft.Json.Linq.JRaw(_ruleResultsProvider.AsJtoken().ToFlatString());
        AllData = (JObject)JToken.Parse(metaData.ToString(Formatting.None));
        return Task.CompletedTask;
    }
}
