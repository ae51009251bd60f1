/*
 * Keeps the elements whose values.assemblyCode matches a wildcard pattern by building a JSONata
 * regex query from AssemblyCode for the base QueryFilter to run.
 */
using Cyvovio.Json;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Filters
{
    public class AssemblyCodeFilter : QueryFilter, IFilter
    {
        public AssemblyCodeFilter(ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger, jsonataEngine)
        {
        }

        public string AssemblyCode { get; set; }
        public virtual JArray Execute(JToken data)
        {
            ConsoleLogger?.Verbose("Run AssemblyCodeFilter");

            return base.Execute(data);
        }

        public override string Query
        {
            get
            {
                string code = AssemblyCode.Replace(".", "\\.");
                // Each * stands for exactly one character, so "A.*" becomes "A\.."; the regex is
                // unanchored, so it matches anywhere in the code.
                code = code.Replace("*", ".");
                return "$[$string($.values.assemblyCode)~>/" + code + "/]";
            }
            set => _query = value;
        }
    }
}
