using System.IO;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using CYVOVIO.RevitDataExtractor;
using CYVOVIO.RevitDataExtractor.DataExtractions;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using Cyvovio.Json;
using Cyvovio.Reports;
using Cyvovio.RuleEngine;
using Cyvovio.RuleEngine.Builders.Filters;
using Cyvovio.RuleEngine.Builders.Rules;
using Cyvovio.RuleEngine.Builders.Selectors;
using Cyvovio.RuleEngine.Builders.Validations;
using Cyvovio.RuleEngine.Builders.Validators;
using Cyvovio.RuleEngine.Providers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Revit.Async;
using Serilog;
using VelleVia.Commands;
using VelleVia.Commands.RevitAsync;
using VelleVia.Commands.RevitAsync.Helpers;
using VelleVia.Provider;
using VelleVia.Provider.Api;
using VelleVia.Provider.Models;
using VelleVia.Services;
using VelleVia.Shared;
using VelleVia.Ui;
using VelleVia.Utils;
using VelleVia.Utils.ReportGenerator;
using VelleVia.ViewModels;

namespace VelleVia;

/// <summary>
/// The add-in's start in Revit: fills AssistData (settings from the appsettings.json beside the
/// add-in and the project they name, the logger, the services, the user folder, the Revit version),
/// signs in with the stored token, registers the Revit.Async handlers, and follows the active
/// document (model guid and name, the extractors' document).
/// </summary>
public class App : IExternalApplication
{
    public Result OnStartup(UIControlledApplication application)
    {
        var addInFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        AssistData.Config = new ConfigurationBuilder().AddJsonFile(Path.Combine(addInFolder, "appsettings.json"), optional: false).Build();
        AssistData.UserFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), VelleViaConstants.VelleViaFolder);
        Directory.CreateDirectory(AssistData.UserFolder);
        AssistData.Logger = new LoggerConfiguration()
            .WriteTo.File(Path.Combine(AssistData.UserFolder, "Logs", "VelleVia-.log"), rollingInterval: RollingInterval.Day)
            .CreateLogger();
        AssistData.RevitVersion = application.ControlledApplication.VersionNumber;
        AssistData.Services = CreateServices();
        // The extractors log through Command's services.
        new Command().SetServices(AssistData.Services);
        AssistData.ActiveProject = AssistData.Config.GetSection("Project").Get<Project>();
        var userDataProvider = AssistData.Services.GetRequiredService<IUserDataProvider>();
        userDataProvider.LoadData();
        userDataProvider.TryLoginWithToken();

        RevitTask.Initialize(application);
        RevitTask.RegisterGlobal(new CropElementCommandEventHandler());
        RevitTask.RegisterGlobal(new UnCropElementCommandEventHandler());
        RevitTask.RegisterGlobal(new ShowOverviewCommandEventHandler());
        RevitTask.RegisterGlobal(new ZoomToCommandEventHandler());

        application.ViewActivated += OnViewActivated;
        AssistData.Logger.Information("VelleVia {Version} started in Revit {RevitVersion}", VelleViaConstants.Version, AssistData.RevitVersion);
        return Result.Succeeded;
    }

    public Result OnShutdown(UIControlledApplication application)
    {
        application.ViewActivated -= OnViewActivated;
        AssistData.Services.GetRequiredService<IUserDataProvider>().SaveData();
        (AssistData.Logger as IDisposable)?.Dispose();
        return Result.Succeeded;
    }

    private static void OnViewActivated(object sender, ViewActivatedEventArgs e)
    {
        var document = e.Document;
        AssistData.RevitModelGuid = document.ProjectInformation?.UniqueId;
        AssistData.RevitModelName = document.Title;
        CommandSettings.CurrentActiveView = e.CurrentActiveView;
        AssistData.Services.GetRequiredService<IDocumentProvider>().Reset(document, document.Application.Documents);
    }

    private static IServiceProvider CreateServices()
    {
        var services = new ServiceCollection();
        var logger = AssistData.Logger;
        var apiUrl = AssistData.Config["ApiUrl"];

        services.AddSingleton(logger);

        // The web service's clients
        services.AddSingleton<ICyvovioApiProvider>(new CyvovioApiProvider(apiUrl, logger));
        services.AddSingleton<ICyvovioApiIgnoreListProvider>(new CyvovioApiIgnoreListProvider(apiUrl, logger));
        services.AddSingleton<ILookupDataProvider, LookupDataProvider>();
        services.AddSingleton<IProjectDataDataProvider, ProjectDataProvider>();
        services.AddSingleton<IRulesProvider, RulesProvider>();

        // The rule engine and its builders
        services.AddSingleton<ICyvovioRuleConsoleLogger, CyvovioRuleConsoleLogger>();
        services.AddSingleton<ISelectorBuilder, QuerySelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, ChildQuerySelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, ParentQuerySelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, ContextQuerySelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, SelectOnIdSelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, PartSelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, SharedParameterSelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, StaticValueSelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, StaticListValueSelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, LookupDataSelectorBuilder>();
        services.AddSingleton<ISelectorBuilder, ProjectDataSelectorBuilder>();
        services.AddSingleton<ISelectorFactory, SelectorFactory>();
        services.AddSingleton<IValidatorBuilder, StringValidatorBuilder>();
        services.AddSingleton<IValidatorBuilder, IntegerValidatorBuilder>();
        services.AddSingleton<IValidatorBuilder, FloatValidatorBuilder>();
        services.AddSingleton<IValidatorBuilder, BooleanValidatorBuilder>();
        services.AddSingleton<IValidatorBuilder, InListValidatorBuilder>();
        services.AddSingleton<IValidatorBuilder, NullValidatorBuilder>();
        services.AddSingleton<IValidatorBuilder, PropertyShouldExistValidatorBuilder>();
        services.AddSingleton<IValidatorFactory, ValidatorFactory>();
        services.AddSingleton<IValidationBuilder, ValidationBuilder>();
        services.AddSingleton<IValidationCollectionBuilder, ValidationCollectionBuilder>();
        services.AddSingleton<IValidationFactory, ValidationFactory>();
        services.AddSingleton<IFilterFactory, FilterFactory>();
        services.AddSingleton<IMetaDataFactory, MetaDataFactory>();
        services.AddSingleton<IRuleFactory, RuleFactory>();
        services.AddSingleton<IRuleProcessor, RuleProcessor>();

        // The data extractors, registered by Command; the JSON files go to the user folder
        services.AddSingleton<ISimpleJsonWriter>(new SimpleJsonWriter(logger)
        {
            Enabled = AssistData.Config.GetValue<bool>("WriteJsonFiles"),
            Location = AssistData.UserFolder
        });
        Command.AddDataExtraction(services);

        // The add-in: its providers, the validation (its results go to the results provider),
        // the views' isolate handler, the services of the panels and their view models
        services.AddSingleton<IUserDataProvider, UserDataProvider>();
        services.AddSingleton<IRulesSelectionProvider, RulesSelectionProvider>();
        services.AddSingleton<IRuleResultsProvider, RuleResultsProvider>();
        services.AddSingleton(serviceProvider =>
        {
            var validateRevitModel = ActivatorUtilities.CreateInstance<ValidateRevitModel>(serviceProvider);
            validateRevitModel.DoneProcessing += (_, e) =>
            {
                // A validation that failed hands on no results: the last ones stay.
                if (((System.ComponentModel.RunWorkerCompletedEventArgs)e).Error is null)
                    serviceProvider.GetRequiredService<IRuleResultsProvider>().RuleResults = validateRevitModel.RuleResults;
            };
            return validateRevitModel;
        });
        services.AddSingleton<IsolateInstancesHandler>();
        services.AddSingleton<NotificationService>();
        services.AddSingleton<IContentDialogService, ContentDialogService>();
        services.AddSingleton<IReportGenerator>(new ReportGenerator(Path.Combine(AssistData.UserFolder, "Themes"), AssistData.Config["ChromiumPath"]));
        services.AddSingleton<IMetadataProvider, MetadataProvider>();
        services.AddTransient<RulesViewModel>();
        services.AddTransient<ReportsViewModel>();

        return services.BuildServiceProvider();
    }
}
