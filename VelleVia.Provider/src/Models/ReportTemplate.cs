/*
 * Report template record tied to a project through ProjectId and ProjectName; every property
 * starts null.
 */
namespace VelleVia.Provider.Models
{
    public class ReportTemplate
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Data { get; set; }

        public string ProjectId { get; set; }

        public string ProjectName { get; set; }

        public string Theme { get; set; }
    }
}
