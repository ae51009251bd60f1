/*
 * Runs a query against project data fetched through the project data provider, after filling
 * {{...}} placeholders from the current item. Execute picks which provider overload to call and
 * throws when no project data comes back. It then passes the data to ExecuteDynamicQuery, which
 * evaluates the query and turns an undefined result into a value token that carries an exception.
 */
using Cyvovio.RuleEngine.Providers;
using Jsonata.Net.Native.Json;
using Cyvovio.Json;
using System;
using Serilog;

namespace Cyvovio.RuleEngine.Selectors
{
    public class ProjectDataSelector : Selector
    {
        private readonly IProjectDataDataProvider _projectDataDataProvider;
        private readonly IJsonataEngine _jsonataEngine;

        public ProjectDataSelector(IProjectDataDataProvider projectDataDataProvider, ICyvovioRuleConsoleLogger consoleLogger, IJsonataEngine jsonataEngine) : base(consoleLogger)
        {
            _projectDataDataProvider = projectDataDataProvider;
            _jsonataEngine = jsonataEngine;
        }

        public string Query { get; set; }

        public override string QueryAsString => $"Project Data query";

        public override ValueToken Execute(JToken item, RuleContext context)
        {
            ConsoleLogger?.Verbose($"Run {nameof(ProjectDataSelector)} for 'ProjectId {context.ProjectId}'.");

            // When the context already holds ProjectData, that data is handed to the provider;
            // otherwise the provider gets the whole context to load it. Either call blocks until
            // the async work completes.
            var (responseMessage, projectData) = context.ProjectData is null 
                ? _projectDataDataProvider.GetProjectDataAsync(context).ConfigureAwait(false).GetAwaiter().GetResult() 
                : _projectDataDataProvider.GetProjectDataAsync(context.ProjectData).ConfigureAwait(false).GetAwaiter().GetResult();

            if (!responseMessage.IsSuccessful || projectData is null)
            {
                throw new ProjectDataSelectorException($"No project data found Company {context.CompanyId} and Project '{context.ProjectId}'.");
            }

            return ExecuteDynamicQuery(item, projectData);
        }
        
        private ValueToken ExecuteDynamicQuery(JToken item, JToken data)
        {
            var dynamicQuery = QueryHelpers.BuildDynamicQueryWithDataFromItem(Query, item);
            var result = _jsonataEngine.Evaluate(dynamicQuery, data);

            // An undefined result is not thrown. The error reaches the caller inside the value
            // token, and the verbose logs below are skipped.
            if (result.Type == JTokenType.Undefined)
            {
                return new ValueToken(new Exception("There is no Project Data for the query: '" + dynamicQuery + "'. Please check with your Project Admin or to see if the ProjectData is correctly set."));
            }

            Log.Verbose("Result of dynamic query: {Q}: {FlatString}", dynamicQuery, result.ToFlatString());
            ConsoleLogger?.Verbose("Result of dynamic query: " + dynamicQuery + ": " + result.ToFlatString());

            return new ValueToken(result);
        }
    }
}
