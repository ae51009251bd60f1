/*
 * Talks to a REST API with a bearer token to check whether a model is registered for a project, to
 * fetch the ignore list for a company, project and model, and to post ignore list items to add or
 * update. Each public method gets a new HttpClient and an absolute request URI from
 * CreateRestClientAndRequestUri, sends one request, and reads the JSON body with Newtonsoft only
 * on a success status. On a non-success status, or when reading or deserializing throws, it logs
 * the problem and returns the value it started with: an empty list, or a
 * ModelExistsOnDashboardObject with its constructor defaults. Exceptions thrown while sending are
 * not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Cyvovio.Core.Models;
using VelleVia.Provider.Models;
using Newtonsoft.Json;
using Serilog;

namespace VelleVia.Provider.Api
{
    public class CyvovioApiIgnoreListProvider : ICyvovioApiIgnoreListProvider
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Read on every request, so a new value applies to the next call.
        /// </summary>
        public string ApiUrl { get; set; }

        public CyvovioApiIgnoreListProvider(string apiUrl, ILogger logger)
        {
            _logger = logger;
            ApiUrl = apiUrl;
        }

        /// <summary>
        /// Returns the constructor defaults, with ModelExists false, without any request when
        /// projectId or modelUrn is null or empty; the token is not checked.
        /// </summary>
        public async Task<ModelExistsOnDashboardObject> CheckModelExistsOnDashboard(string token,
            string projectId, string modelUrn)
        {
            var result = new ModelExistsOnDashboardObject();
            if (string.IsNullOrEmpty(projectId))
            {
                _logger.Information("No ProjectId provided to check if model exists on dashboard");
                return result;
            }

            if (string.IsNullOrEmpty(modelUrn))
            {
                _logger.Information("No ModelUrn provided to check if model exists on dashboard");
                return result;
            }

            var (client, requestUri) =
                CreateRestClientAndRequestUri($"projects/{projectId}/models/model-is-registered/{modelUrn}",
                    token);

            var response = await client.GetAsync(requestUri);
            if (response.IsSuccessStatusCode)
            {
                try
                {
                    var responseData = await response.Content.ReadAsStringAsync();
                    // Replaces the default object only if deserialization finishes; if it throws,
                    // the catch below returns the defaults unchanged.
                    result = JsonConvert.DeserializeObject<ModelExistsOnDashboardObject>(responseData);
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error while deserializing response");
                    return result;
                }
            }

            _logger.Error("Invalid request CheckModelExistsOnDashboard: {StatusCode}", response.StatusCode);
            return result;
        }

        /// <summary>
        /// No argument checks: an empty id leaves an empty path segment. With companyId "c",
        /// projectId "p" and modelId "m", the request goes to ApiUrl + "ignore-list/c/p/m".
        /// </summary>
        public async Task<List<IgnoreListItem>> GetIgnoreListForModel(string token, string companyId,
            string projectId, string modelId)
        {
            var (client, requestUri) =
                CreateRestClientAndRequestUri($"ignore-list/{companyId}/{projectId}/{modelId}", token);

            var result = new List<IgnoreListItem>();
            var response = await client.GetAsync(requestUri);
            if (response.IsSuccessStatusCode)
            {
                try
                {
                    var responseData = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<List<IgnoreListItem>>(responseData);
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error while deserializing response");
                    return result;
                }
            }

            _logger.Error("Invalid request GetIgnoreListForModel: {StatusCode}", response.StatusCode);
            return result;
        }

        /// <summary>
        /// Sends the whole list as one JSON array body and returns the list the server sends back,
        /// or an empty list on failure.
        /// </summary>
        public async Task<List<IgnoreListItem>> AddOrUpdateIgnoreListItem(string token,
            List<IgnoreListItem> ignoreListItems)
        {
            var (client, requestUri) =
                CreateRestClientAndRequestUri($"ignore-list/add-or-update", token);

            var result = new List<IgnoreListItem>();
            var json = JsonConvert.SerializeObject(ignoreListItems);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(requestUri, content);
            if (response.IsSuccessStatusCode)
            {
                try
                {
                    var responseData = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<List<IgnoreListItem>>(responseData);
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error while deserializing response");
                    return result;
                }
            }

            _logger.Error("Invalid request AddOrUpdateIgnoreListItem: {StatusCode}", response.StatusCode);
            return result;
        }

        /// <summary>
        /// BaseAddress is set, but the returned URI is built by plain concatenation, so ApiUrl must
        /// end with "/" for the path to join correctly. new Uri throws if ApiUrl is not an absolute
        /// URI.
        /// </summary>
        private (HttpClient client, string requestUri) CreateRestClientAndRequestUri(string apiCall, string token)
        {
            var client = new HttpClient();
            client.BaseAddress = new Uri(ApiUrl);
            var requestUri = ApiUrl + apiCall;
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", token);

            _logger.Information("API request: {RequestUri}", requestUri);
            return (client, requestUri);
        }
    }
}
