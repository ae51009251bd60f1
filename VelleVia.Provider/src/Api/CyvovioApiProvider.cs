/*
 * Wraps the web service's REST calls behind ICyvovioApiProvider. Each public method first gets a
 * new HttpClient and an absolute URI from CreateRestClientAndRequestUri and sends one request. It
 * then passes the response to CheckResponse, which maps the status code to a ResponseMessage. JSON
 * replies go on through ReadJson into a JToken, report templates are deserialized with
 * Newtonsoft.Json, and the theme is read as raw bytes. The only state shared between calls is
 * ApiUrl and the logger, and the token is handed in on each call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Providers;
using Jsonata.Net.Native.Json;
using VelleVia.Provider.Models;
using Newtonsoft.Json;
using Serilog;

namespace VelleVia.Provider.Api
{
    /// <summary>
    /// Calls the sign-in, rules, validation-summary, report, lookup-table and project-data
    /// endpoints; a non-success status or a body that fails to parse gives an unsuccessful
    /// ResponseMessage with the reason and a default value instead of throwing.
    /// </summary>
    public class CyvovioApiProvider : ICyvovioApiProvider
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Read on every request, so changing it redirects later calls without rebuilding the
        /// provider.
        /// </summary>
        public string ApiUrl { get; set; }

        public CyvovioApiProvider(string apiUrl, ILogger logger)
        {
            _logger = logger;
            ApiUrl = apiUrl;
        }

        public async Task<(ResponseMessage result, JToken user)> LogIn(LogInModel logInModel)
        {
            // Sign-in passes a null token, so the request carries no Authorization header.
            var (client, requestUri) = CreateRestClientAndRequestUri("auth/sign-in", null);
            var content = new StringContent(JsonConvert.SerializeObject(logInModel), Encoding.UTF8, "application/json");
            // The post is awaited before ReadJson checks its status and parses the body.
            return await ReadJson(await client.PostAsync(requestUri, content), nameof(LogIn));
        }

        public async Task<(ResponseMessage result, JToken user)> GetUserInfo(string token)
        {
            var (client, requestUri) = CreateRestClientAndRequestUri("auth/me", token);
            return await ReadJson(await client.GetAsync(requestUri), nameof(GetUserInfo));
        }

        public async Task<(ResponseMessage result, JToken rulesConfig)> GetRulesForProjectAsync(string token, string projectId)
        {
            var (client, requestUri) = CreateRestClientAndRequestUri($"projects/{projectId}/rules", token);
            return await ReadJson(await client.GetAsync(requestUri), nameof(GetRulesForProjectAsync));
        }

        public async Task<ResponseMessage> SendValidationSummaryResults(string token, ValidationSummary validationSummary)
        {
            var (client, requestUri) = CreateRestClientAndRequestUri("validation-summaries", token);
            var content = new StringContent(JsonConvert.SerializeObject(validationSummary), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(requestUri, content);
            // Only the status matters here; a success body is never read.
            return await CheckResponse(response, nameof(SendValidationSummaryResults));
        }

        public async Task<(ResponseMessage result, List<ReportTemplate> templates)> GetReportTemplates(string token, string projectId)
        {
            var (client, requestUri) = CreateRestClientAndRequestUri($"projects/{projectId}/report-templates", token);
            var response = await client.GetAsync(requestUri);
            var result = await CheckResponse(response, nameof(GetReportTemplates));
            // A failed status gives an empty list rather than null, so callers can iterate without
            // checking.
            if (!result.IsSuccessful)
                return (result, new List<ReportTemplate>());

            try
            {
                var templates = JsonConvert.DeserializeObject<List<ReportTemplate>>(await response.Content.ReadAsStringAsync());
                // A body of JSON null deserializes to null and is also turned into an empty list.
                return (result, templates ?? new List<ReportTemplate>());
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error while deserializing response");
                // The status was fine, but the parse error replaces the successful message so the
                // caller sees why the list is empty.
                return (new ResponseMessage(false, ex.Message), new List<ReportTemplate>());
            }
        }

        public async Task<(ResponseMessage result, byte[] content)> DownloadReportTheme(string token, string projectId, string templateId)
        {
            var (client, requestUri) =
                CreateRestClientAndRequestUri($"projects/{projectId}/report-templates/{templateId}/theme", token);
            var response = await client.GetAsync(requestUri);
            var result = await CheckResponse(response, nameof(DownloadReportTheme));
            // On failure the bytes are an empty array, never null.
            return result.IsSuccessful
                ? (result, await response.Content.ReadAsByteArrayAsync())
                : (result, Array.Empty<byte>());
        }

        /// <summary>
        /// Undefined and Default ask for the table without a language.
        /// </summary>
        public async Task<(ResponseMessage result, JToken data)> GetLookupData(string token, string lookupTable, LookUpLanguage language)
        {
            // Example: NL gives '?language=NL'; Undefined and Default give an empty query.
            var query = language is LookUpLanguage.Undefined or LookUpLanguage.Default ? "" : $"?language={language}";
            // Only the table name is escaped: 'Door Types' with FR becomes
            // 'lookup-tables/Door%20Types?language=FR'.
            var (client, requestUri) =
                CreateRestClientAndRequestUri($"lookup-tables/{Uri.EscapeDataString(lookupTable)}{query}", token);
            return await ReadJson(await client.GetAsync(requestUri), nameof(GetLookupData));
        }

        public async Task<(ResponseMessage result, JToken data)> GetProjectData(string token, string companyId, string projectId)
        {
            var (client, requestUri) =
                CreateRestClientAndRequestUri($"companies/{companyId}/projects/{projectId}/project-data", token);
            return await ReadJson(await client.GetAsync(requestUri), nameof(GetProjectData));
        }

        /// <summary>
        /// The body is parsed into a JSON tree; on failure the token is null.
        /// </summary>
        private async Task<(ResponseMessage result, JToken data)> ReadJson(HttpResponseMessage response, string call)
        {
            // The status is checked before the body is read, so an error body is never parsed as
            // JSON.
            var result = await CheckResponse(response, call);
            if (!result.IsSuccessful)
                return (result, null);

            try
            {
                return (result, JToken.Parse(await response.Content.ReadAsStringAsync()));
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error while parsing response");
                // A parse failure turns the successful status into a failed message that carries
                // the exception text, with a null token.
                return (new ResponseMessage(false, ex.Message), null);
            }
        }

        private async Task<ResponseMessage> CheckResponse(HttpResponseMessage response, string call)
        {
            // Any 2xx status counts as success, and no body is read.
            if (response.IsSuccessStatusCode)
                return new ResponseMessage(true);

            // The error body is read so the service's explanation reaches the caller in the
            // message.
            var body = await response.Content.ReadAsStringAsync();
            _logger.Error("Invalid request {Call}: {StatusCode}", call, response.StatusCode);
            // Example: a 404 with reason 'Not Found' and body 'missing' gives '404 Not Found:
            // missing'.
            return new ResponseMessage(false, $"{(int)response.StatusCode} {response.ReasonPhrase}: {body}");
        }

        /// <summary>
        /// As in CyvovioApiIgnoreListProvider: ApiUrl ends with a slash and the call is appended to
        /// it; the bearer token goes with every request made through the new client.
        /// </summary>
        private (HttpClient client, string requestUri) CreateRestClientAndRequestUri(string apiCall, string token)
        {
            // A new client per call keeps one call's Authorization header from reaching another.
            var client = new HttpClient();
            client.BaseAddress = new Uri(ApiUrl);
            // requestUri is absolute, so BaseAddress does not change where the request goes.
            var requestUri = ApiUrl + apiCall;
            // A null or empty token, as from LogIn or an empty TokenStorage entry, leaves the
            // request unauthenticated.
            if (!string.IsNullOrEmpty(token))
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

            // The logged URI includes any query string, such as the lookup language, but not the
            // token.
            _logger.Information("API request: {RequestUri}", requestUri);
            return (client, requestUri);
        }
    }
}
