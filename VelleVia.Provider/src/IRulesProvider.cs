/*
 * Gives a project's rules asynchronously by project id and exposes a Rules list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyvovio.RuleEngine;

namespace VelleVia.Provider
{
    public interface IRulesProvider
    {
        List<Rule> Rules { get; }

        Task<List<Rule>> GetRulesAsync(string projectId);
    }
}
