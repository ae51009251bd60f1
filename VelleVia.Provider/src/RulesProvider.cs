/*
 * Loads a project's rule configurations from the API, builds a Rule from each through the rule
 * factory, and caches the latest list. GetRulesAsync needs a non-empty project id and
 * TokenProvider.Token set beforehand. Otherwise, and when the response fails or the payload is not
 * a JSON array, it returns a new empty list and leaves the cache as it was. The cache is replaced
 * as a whole under _lock, and Reset swaps in an empty list the same way. Rules reads the field
 * without taking the lock, so a reader gets either the old list reference or the new one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyvovio.Core;
using Cyvovio.RuleEngine;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Builders.Rules;
using Jsonata.Net.Native.Json;
using VelleVia.Provider.Api;
using Newtonsoft.Json;
using Serilog;

namespace VelleVia.Provider
{
    public class RulesProvider : IRulesProvider
    {
        private readonly ICyvovioApiProvider _cyvovioApiProvider;
        private readonly IRuleFactory _ruleFactory;
        private readonly ILogger _logger;

        /// <summary>
        /// Not readonly because the whole list is swapped rather than changed in place.
        /// </summary>
        private List<Rule> _rules = new List<Rule>();
        private readonly object _lock = new object();
        public List<Rule> Rules => _rules;

        public void Reset()
        {
            lock (_lock)
            {
                _rules = new List<Rule>();
            }
        }

        public RulesProvider(ICyvovioApiProvider cyvovioApiProvider, IRuleFactory ruleFactory, ILogger logger)
        {
            _cyvovioApiProvider = cyvovioApiProvider;
            _ruleFactory = ruleFactory;
            _logger = logger;
        }

        public async Task<List<Rule>> GetRulesAsync(string projectId)
        {
            if (string.IsNullOrEmpty(projectId))
            {
                _logger.Warning("ProjectId is null or empty while loading the rules...");
                return new List<Rule>();
            }

            if (string.IsNullOrEmpty(TokenProvider.Token))
            {
                _logger.Warning("Token is not set yet while loading the rules...");
                return new List<Rule>();
            }

            var (responseMessage, rulesConfig) =
                await _cyvovioApiProvider.GetRulesForProjectAsync(TokenProvider.Token, projectId);

            if (!responseMessage.IsSuccessful)
            {
                _logger.Error("Error while loading the rules...");
                return new List<Rule>();
            }

            // Only a Jsonata JArray is accepted; an object or a scalar payload gives an empty
            // result without a log entry.
            if (!(rulesConfig is JArray rulesArray))
                return new List<Rule>();

            var rules = new List<Rule>();
            foreach (var ruleConfigToken in rulesArray.ChildrenTokens)
            {
                // Each array element is flattened back to JSON text and parsed again by Newtonsoft
                // into a RuleConfig. An element that yields null is logged and skipped, so the
                // other rules still load.
                var ruleConfig = JsonConvert.DeserializeObject<RuleConfig>(ruleConfigToken.ToFlatString());

                if (ruleConfig is null)
                {
                    _logger.Error("Could not create RuleConfig from json config: {FlatString}",
                        ruleConfigToken.ToFlatString());
                    continue;
                }

                // An exception from BuildRule leaves this method before the swap, so the cache
                // keeps its previous list.
                var rule = _ruleFactory.BuildRule(ruleConfig);
                rules.Add(rule);
            }

            lock (_lock)
            {
                _rules = rules;
            }

            // Returns the cached field, the same list instance that Rules exposes, so a caller's
            // changes to it show through Rules.
            return _rules;
        }
    }
}
