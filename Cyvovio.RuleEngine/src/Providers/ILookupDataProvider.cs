/*
 * Declares how rule selectors get a lookup table as JSON, by table name and language, along with a
 * response message.
 */
using System.Threading.Tasks;
using Cyvovio.Core;
using Jsonata.Net.Native.Json;

namespace Cyvovio.RuleEngine.Providers
{
    public interface ILookupDataProvider
    {
        Task<(ResponseMessage responseMessage, JToken data)> GetLookupDataAsync(string lookupTable, LookUpLanguage language = LookUpLanguage.Default);
    }
}
