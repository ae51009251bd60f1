using System.Collections.Generic;
using System.Threading.Tasks;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Providers;
using Jsonata.Net.Native.Json;
using VelleVia.Provider.Models;

namespace VelleVia.Provider.Api
{
    public interface ICyvovioApiProvider
    {
        /// <summary>
        /// The body holds the user's details and the bearer token ("token") for the other calls.
        /// </summary>
        Task<(ResponseMessage result, JToken user)> LogIn(LogInModel logInModel);

        Task<(ResponseMessage result, JToken user)> GetUserInfo(string token);

        Task<(ResponseMessage result, JToken rulesConfig)> GetRulesForProjectAsync(string token, string projectId);

        Task<ResponseMessage> SendValidationSummaryResults(string token, ValidationSummary validationSummary);

        Task<(ResponseMessage result, List<ReportTemplate> templates)> GetReportTemplates(string token, string projectId);

        /// <summary>
        /// The content is the theme's folder as a zip archive.
        /// </summary>
        Task<(ResponseMessage result, byte[] content)> DownloadReportTheme(string token, string projectId, string templateId);

        Task<(ResponseMessage result, JToken data)> GetLookupData(string token, string lookupTable, LookUpLanguage language);

        Task<(ResponseMessage result, JToken data)> GetProjectData(string token, string companyId, string projectId);
    }
}
