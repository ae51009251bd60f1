/*
 * Summary of one validation run, serialized by Newtonsoft. Several wire keys differ from the C#
 * names, such as modelId, timeTakenInMs, analysisTypeNames and issueImpacts.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelleVia.Provider.Models
{
    public class ValidationSummary
    {
        [JsonProperty("modelName")]
        public string ModelName { get; set; }

        [JsonProperty("modelId")]
        public string ModelGuid { get; set; }

        /// <summary>
        /// Time and element count are long; the error count below is int.
        /// </summary>
        [JsonProperty("timeTakenInMs")]
        public long TotalValidationTimeInMs { get; set; }

        [JsonProperty("numberOfElements")]
        public long NumberOfElements { get; set; }

        [JsonProperty("numberOfErrors")]
        public int NumberOfErrors { get; set; }
        
        [JsonProperty("revitVersion")]
        public string RevitVersion { get; set; }

        [JsonProperty("pluginVersion")]
        public string PluginVersion { get; set; }
        
        /// <summary>
        /// Both lists start empty, so a new summary serializes them as empty arrays.
        /// </summary>
        [JsonProperty("analysisTypeNames")]
        public List<string> AnalyseNames { get; set; } = new List<string>();

        [JsonProperty("issueImpacts")]
        public List<ImpactCount> ImpactCounts { get; set; } = new List<ImpactCount>();
    }
}
