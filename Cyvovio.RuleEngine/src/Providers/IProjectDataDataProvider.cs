using System.Threading.Tasks;
using Cyvovio.Core;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Providers
{
    public interface IProjectDataDataProvider
    {
        /// <summary>
        /// Loads the project data of the context's company and project.
        /// </summary>
        Task<(ResponseMessage responseMessage, JToken data)> GetProjectDataAsync(RuleContext context);

        /// <summary>
        /// Uses project data that the caller already has.
        /// </summary>
        Task<(ResponseMessage responseMessage, JToken data)> GetProjectDataAsync(JToken projectData);
    }
}
