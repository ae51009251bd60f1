using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Filters
{
    /// <summary>
    /// Picks the elements of the model data that a rule checks.
    /// </summary>
    public interface IFilter
    {
        JArray Execute(JToken data);
    }
}
