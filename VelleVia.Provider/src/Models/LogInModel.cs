/*
 * Login body serialized by Newtonsoft under camelCase keys: username and password, the host
 * application and plugin version strings, and a flag for multi-user use.
 */
using Newtonsoft.Json;

namespace VelleVia.Provider.Models
{
    public class LogInModel
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("revitVersion")]
        public string RevitVersion { get; set; }

        [JsonProperty("pluginVersion")]
        public string PluginVersion { get; set; }

        [JsonProperty("isMultiUserApp")]
        public bool IsMultiUserApp { get; set; }
    }
}
