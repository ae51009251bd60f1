using Newtonsoft.Json;

namespace Cyvovio.Core.Models
{
    /// <summary>
    /// An element of a model that a rule should not report on; the ignore list is kept per company,
    /// project and model by the web service. An item without Id is added, one with Id updated.
    /// </summary>
    public class IgnoreListItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("companyId")]
        public string CompanyId { get; set; }

        [JsonProperty("projectId")]
        public string ProjectId { get; set; }

        [JsonProperty("modelId")]
        public string ModelId { get; set; }

        [JsonProperty("ruleId")]
        public string RuleId { get; set; }

        [JsonProperty("elementId")]
        public string ElementId { get; set; }

        [JsonProperty("reason")]
        public string Reason { get; set; }
    }
}
