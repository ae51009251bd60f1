/*
 * Declares the web service calls for a model's ignore list: checking whether a model is on the
 * dashboard, reading its items, and adding or updating items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyvovio.Core.Models;
using VelleVia.Provider.Models;

namespace VelleVia.Provider.Api
{
    public interface ICyvovioApiIgnoreListProvider
    {
        Task<ModelExistsOnDashboardObject> CheckModelExistsOnDashboard(string token, string projectId, string modelUrn);

        Task<List<IgnoreListItem>> GetIgnoreListForModel(string token, string companyId, string projectId, string modelId);

        Task<List<IgnoreListItem>> AddOrUpdateIgnoreListItem(string token, List<IgnoreListItem> ignoreListItems);
    }
}
