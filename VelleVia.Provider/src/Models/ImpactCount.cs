/*
 * JSON-mapped counts for one named impact; the "total" and "failed" keys map to the longer
 * property names.
 */
using Newtonsoft.Json;

namespace VelleVia.Provider.Models
{
    public class ImpactCount
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("total")]
        public int NumberOfElementsValidated { get; set; }

        [JsonProperty("failed")]
        public int NumberOfElementsFailed { get; set; }
    }
}
