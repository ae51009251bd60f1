/*
 * Result of the model registration check. It starts as not found with empty-Guid id strings, so
 * callers get a usable object when nothing is deserialized.
 */
using System;

namespace VelleVia.Provider.Models
{
    public class ModelExistsOnDashboardObject
    {
        public ModelExistsOnDashboardObject()
        {
            ModelExists = false;
            ModelId = Guid.Empty.ToString();
            CompanyId = Guid.Empty.ToString();
            ProjectId = Guid.Empty.ToString();
        }

        public bool ModelExists { get; set; }

        public string ModelId { get; set; }

        public string ProjectId { get; set; }

        public string CompanyId { get; set; }
    }
}
