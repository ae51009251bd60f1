/*
 * Project data with non-null defaults: the strings start empty and both lists start empty, so a
 * new instance can be read without null checks.
 */
using System.Collections.Generic;

namespace VelleVia.Provider.Models
{
    public class Project
    {
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;

        public List<string> AnalyseNames { get; set; } = new List<string>();

        public List<Analyse> Analyses { get; set; } = new List<Analyse>();
    }
}
