/*
 * Pairs a TargetProperty string with a Query string; both start null.
 */
namespace VelleVia.Provider.Models
{
    public class MetaDataQuery
    {
        public string TargetProperty { get; set; }
        public string Query { get; set; }
    }
}
