/*
 * Expands {{...}} placeholders in a query with values read from a JSON item.
 */
using Jsonata.Net.Native.Json;
using Cyvovio.Json;
using System.Text.RegularExpressions;

namespace Cyvovio.RuleEngine.Selectors
{
    public static class QueryHelpers
    {
        /// <summary>
        /// Build a dynamic query with localized data from <paramref name="item"/>.
        /// </summary>
        /// <param name="query">The query with embedded localized data queries.</param>
        public static string BuildDynamicQueryWithDataFromItem(string query, JToken item)
        {
            // The lazy .*? makes each {{...}} a separate match, and since . does not match a
            // newline, a placeholder must stay on one line. For {{parent.id}}, group 2 is
            // parent.id; if it evaluates to 7, the whole placeholder is replaced by that value's
            // string form.
            const string pattern = "({{)(.*?)(}})";
            var regexOptions = RegexOptions.Multiline;
            var updateQuery = query;
            var engine = new JsonataEngine();
            var matches = Regex.Matches(query, pattern, regexOptions);

            foreach (Match match in matches)
            {
                var queryToSearchFor = match.Groups[2].ToString();
                var result = engine.Evaluate(queryToSearchFor, item);
                updateQuery = updateQuery.Replace(match.Groups[0].ToString(), result.GetAsString());
            }

            return updateQuery;
        }
    }
}
