using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine
{
    /// <summary>
    /// What a selector may look at besides the item itself: the whole model data and the project
    /// it belongs to.
    /// </summary>
    public class RuleContext
    {
        public JToken RootData { get; set; }

        public string ProjectId { get; set; }

        public string CompanyId { get; set; }

        /// <summary>
        /// Project data supplied ahead of time; when null the project data selector loads it.
        /// </summary>
        public JToken ProjectData { get; set; }
    }
}
