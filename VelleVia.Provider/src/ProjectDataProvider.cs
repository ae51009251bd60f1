using System.Collections.Concurrent;
using System.Threading.Tasks;
using Cyvovio.Core;
using Cyvovio.RuleEngine;
using Cyvovio.RuleEngine.Providers;
using Jsonata.Net.Native.Json;
using VelleVia.Provider.Api;

namespace VelleVia.Provider
{
    /// <summary>
    /// Loads the project data of the context's company and project from the web service with the
    /// token kept in TokenStorage, once per project; data the caller already holds is handed back
    /// as it is.
    /// </summary>
    public class ProjectDataProvider : IProjectDataDataProvider
    {
        private readonly ICyvovioApiProvider _cyvovioApiProvider;
        private readonly ConcurrentDictionary<string, JToken> _projects = new ConcurrentDictionary<string, JToken>();

        public ProjectDataProvider(ICyvovioApiProvider cyvovioApiProvider)
        {
            _cyvovioApiProvider = cyvovioApiProvider;
        }

        public async Task<(ResponseMessage, JToken)> GetProjectDataAsync(RuleContext context)
        {
            var key = $"{context.CompanyId}/{context.ProjectId}";
            if (_projects.TryGetValue(key, out var projectData))
                return (new ResponseMessage(true), projectData);

            var (result, data) = await _cyvovioApiProvider.GetProjectData(TokenStorage.GetToken("DAQSAPI"),
                context.CompanyId, context.ProjectId);
            if (result.IsSuccessful)
                _projects[key] = data;

            return (result, data);
        }

        public Task<(ResponseMessage, JToken)> GetProjectDataAsync(JToken projectData)
        {
            return Task.FromResult((new ResponseMessage(true), projectData));
        }
    }
}
