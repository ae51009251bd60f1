/*
 * Sets up a Revit database add-in for Design Automation. On startup it builds a service container
 * holding a logger, a disabled JSON writer, the document provider, the helpers and every
 * extractor, then hooks an assembly resolver, a failure processor and the Design Automation ready
 * event. When that event fires, the handler hands the event's document and all open documents to
 * the document provider, runs every extractor ordered by name, merges their elements into one set
 * and writes it as camel-cased JSON to results/result.json. The static service provider is shared
 * by all instances, and InitCommand must run before either extraction method because
 * DataExtractors stays null until then.
 */
using System.Diagnostics;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor.DataExtractions;
using CYVOVIO.RevitDataExtractor.Helpers;
using CYVOVIO.RevitDataExtractor.Providers;
using DesignAutomationFramework;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Serilog;
using System.IO;
using VelleVia.Shared;
using Cyvovio.Json;
using Element = CYVOVIO.RevitDataExtractor.DataExtractions.Element;

namespace CYVOVIO.RevitDataExtractor;

[Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
[Autodesk.Revit.Attributes.Regeneration(RegenerationOption.Manual)]
public class Command : IExternalDBApplication
{
    private readonly ILogger _logger;
    /// <summary>
    /// Raised once per extractor, before it runs, with the extractor's name as Progress;
    /// RunDataExtraction raises it once more before writing through a JSON writer.
    /// </summary>
    public event EventHandler<ReportProgressEventArgs> ReportProgress;
    /// <summary>
    /// Static, so every Command instance shares it; RegisterServices or SetServices must set it
    /// before InitCommand(Document, ...) or OnFailuresProcessing use it, or those calls throw
    /// NullReferenceException.
    /// </summary>
    private static IServiceProvider Services { get; set; }

    /// <summary>
    /// Replaces whatever provider RegisterServices built, so a host with its own container decides
    /// which extractors and provider are used.
    /// </summary>
    public void SetServices(IServiceProvider services) => Services = services;

    private void RegisterServices(ILogger logger)
    {
        var services = new ServiceCollection();

        services.AddSingleton(logger);
        // Registered disabled with an empty location; the Design Automation path calls
        // RunDataExtraction_New without a writer anyway.
        services.AddSingleton<ISimpleJsonWriter>(new SimpleJsonWriter(logger)
        {
            Enabled = false,
            Location = ""
        });
        AddDataExtraction(services);

        // InitCommand resolves the scoped extractors from this root provider, so each one is
        // created once and reused for the provider's lifetime.
        Services = services.BuildServiceProvider();
    }

    /// <summary>
    /// The document provider, the helpers and every extractor; the add-in registers them through
    /// this as well.
    /// </summary>
    public static void AddDataExtraction(IServiceCollection services)
    {
        services.AddSingleton<IDocumentProvider, DocumentProvider>();
        services.AddSingleton<IJsonataEngine, JsonataEngine>();

        services.AddSingleton<IParameterHelper, ParameterHelper>();
        services.AddSingleton<IFamilyHelper, FamilyHelper>();
        services.AddSingleton<IElementHelper, ElementHelper>();
        services.AddSingleton<ISpatialHelper, SpatialHelper>();
        services.AddSingleton<IDatumPlaneHelpers, DatumPlaneHelpers>();
        services.AddSingleton<IIfcHelpers, IfcHelpers>();
        //Needs to be after IParameterHelper
        services.AddSingleton<IDisciplineTypeIdProvider, DisciplineTypeIdProvider>();

        // All extractors share one interface, so GetServices returns every one; the run methods
        // sort them by ExtractorName, so the order of these lines does not set the run order.
        services.AddScoped<IDataExtractor, GetAllFamilies>();
        services.AddScoped<IDataExtractor, GetAllFamilySymbols>();
        services.AddScoped<IDataExtractor, GetAllInstances>();
        services.AddScoped<IDataExtractor, GetAllSharedParameters>();
        services.AddScoped<IDataExtractor, GetAllMaterials>();
        services.AddScoped<IDataExtractor, GetAllLevels>();
        services.AddScoped<IDataExtractor, GetAllCadFiles>();
        services.AddScoped<IDataExtractor, GetAllCategories>();
        services.AddScoped<IDataExtractor, GetSharedCoordinatesBasePoints>();
        services.AddScoped<IDataExtractor, GetAllLinkedRvtFiles>();
        services.AddScoped<IDataExtractor, GetProjectBasePoints>();
        services.AddScoped<IDataExtractor, GetRooms>();
        services.AddScoped<IDataExtractor, GetSpaces>();
        services.AddScoped<IDataExtractor, GetAllMechanicalSystems>();
        services.AddScoped<IDataExtractor, GetAllPipingSystems>();
        services.AddScoped<IDataExtractor, GetAllPipingSystemsTypes>();
        services.AddScoped<IDataExtractor, GetAllElectricalSystems>();
        services.AddScoped<IDataExtractor, GetWorksets>();
        services.AddScoped<IDataExtractor, GetGrids>();
        services.AddScoped<IDataExtractor, GetSheets>();
        services.AddScoped<IDataExtractor, GetProjectInfo>();
        services.AddScoped<IDataExtractor, GetViews>();
        services.AddScoped<IDataExtractor, GetAllParts>();
        services.AddScoped<IDataExtractor, GetAllDisciplineTypes>();
        services.AddScoped<IDataExtractor, GetAllGroupTypes>();
        services.AddScoped<IDataExtractor, GetAllGroupInstances>();
        services.AddScoped<IDataExtractor, GetAllAreas>();
        services.AddScoped<IDataExtractor, GetAllMechanicalSystemTypes>();
        services.AddScoped<IDataExtractor, GetInternalElementData>();

        services.AddSingleton<IConversionMapper, ConversionMapperR27>();
    }

    /// <summary>
    /// No sinks are configured, so events logged through this logger are not written anywhere.
    /// </summary>
    private Serilog.Core.Logger CreateLogger()
    {
        var logger = new LoggerConfiguration()
            .CreateLogger();

        return logger;
    }

    /// <summary>
    /// The container is built before the ready event is subscribed, so Services is set by the time
    /// the handler reads it; any exception is printed to the console and startup reports Failed.
    /// </summary>
    public ExternalDBApplicationResult OnStartup(Autodesk.Revit.ApplicationServices.ControlledApplication application)
    {
        try
        {
            Console.WriteLine("Starting...");
            var logger = CreateLogger();
            RegisterServices(logger);
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
            Console.WriteLine("application.ActiveAddInId.GetGUID() = " + application.ActiveAddInId.GetGUID());
            Autodesk.Revit.ApplicationServices.Application.RegisterFailuresProcessor(new CustomFailureHandlingProcessor());
            DesignAutomationBridge.DesignAutomationReadyEvent += HandleDesignAutomationReadyEvent;

            return ExternalDBApplicationResult.Succeeded;
        }
        catch (Exception ex)
        {
            // Prints the message, inner exception and stack trace, as no logger may exist yet at
            // this point.
            Console.WriteLine($"{ex.Message}{Environment.NewLine}{ex.InnerException}{Environment.NewLine}{ex.StackTrace}");
            return ExternalDBApplicationResult.Failed;
        }
    }

    /// <summary>
    /// Returning null lets the load fail as usual. The runtime asks with full names that carry
    /// version and culture, so the listed names are compared with the simple name.
    /// </summary>
    private Assembly? OnResolveAssembly(object? sender, ResolveEventArgs args)
    {
        // The add-in's own folder is the only place searched; without a usable path the handler
        // returns null.
        var execDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        if (string.IsNullOrEmpty(execDir)) return null;
        var simpleName = new AssemblyName(args.Name).Name;

        // These two match by substring on the full name, e.g. "System.Text.Json, Version=...,
        // Culture=neutral"; the ones below match the simple name exactly.
        if (args.Name.Contains("System.Text.Json"))
            return Assembly.LoadFrom(Path.Combine(execDir, "System.Text.Json.dll"));
        if (args.Name.Contains("System.Runtime.CompilerServices.Unsafe"))
            return Assembly.LoadFrom(Path.Combine(execDir, "System.Runtime.CompilerServices.Unsafe.dll"));
        // Unlike the fallback probe, these branches do not check that the file exists, so a
        // missing file surfaces as a load exception rather than null.
        if (simpleName == "ModernWpf")
            return Assembly.LoadFrom(Path.Combine(execDir, "ModernWpf.dll"));
        if (simpleName == "ModernWpf.Controls")
            return Assembly.LoadFrom(Path.Combine(execDir, "ModernWpf.Controls.dll"));
        if (simpleName == "System.Buffers")
            return Assembly.LoadFrom(Path.Combine(execDir, "System.Buffers.dll"));
        if (simpleName == "CommunityToolkit.Mvvm")
            return Assembly.LoadFrom(Path.Combine(execDir, "CommunityToolkit.Mvvm.dll"));
        if (simpleName == "Microsoft.Extensions.Hosting")
            return Assembly.LoadFrom(Path.Combine(execDir, "Microsoft.Extensions.Hosting.dll"));

        // Any other assembly is looked for as a file of its simple name in the add-in folder.
        var projectProbe = Path.Combine(execDir, simpleName + ".dll");
        return File.Exists(projectProbe) ? Assembly.LoadFrom(projectProbe) : null;
    }

    /// <summary>
    /// No resources are released here, and the event subscriptions made in OnStartup stay in place.
    /// </summary>
    public ExternalDBApplicationResult OnShutdown(Autodesk.Revit.ApplicationServices.ControlledApplication application)
    {
        return ExternalDBApplicationResult.Succeeded;
    }


    private void HandleDesignAutomationReadyEvent(object sender, DesignAutomationReadyEventArgs e)
    {
        // Subscribed before extraction starts, so the handler is in place for any failures raised
        // while it runs.
        e.DesignAutomationData.RevitApp.FailuresProcessing += OnFailuresProcessing;
        try
        {
            InitCommand(e.DesignAutomationData.RevitDoc, e.DesignAutomationData.RevitApp.Documents.OfType<Document>());
            var data = RunDataExtraction_New();
            // Unlike CreateJsonString, this output is not indented and has no StringEnumConverter,
            // so enums without a converter of their own are written as numbers.
            var serializerSettings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            var json = JsonConvert.SerializeObject(data, serializerSettings);
            // The path is relative to the current working directory; if the results folder is
            // missing, WriteAllText throws, and the catch below marks the run failed.
            File.WriteAllText("results/result.json", json);
            // Tells Design Automation whether the work item succeeded.
            e.Succeeded = true;
        }
        catch (Exception ex)
        {
            // Only the message is printed, not the stack trace.
            Console.WriteLine("ERROR...");
            Console.WriteLine(ex.Message);
            e.Succeeded = false;
        }
    }

    private void OnFailuresProcessing(object sender, Autodesk.Revit.DB.Events.FailuresProcessingEventArgs e)
    {
        // The null-conditional covers both null event args and a null accessor with the single
        // check below.
        var failuresAccessor = e?.GetFailuresAccessor();

        if (failuresAccessor is null)
        {
            Services.GetService<ILogger>()
                .Error("FailuresProcessingEventArgs.GetFailuresAccessor() is null");
            return;
        }

        // Warnings are deleted; only the failures left are resolved below.
        failuresAccessor.DeleteAllWarnings();

        var failList = failuresAccessor.GetFailureMessages();
        // With no failures left after deleting warnings there is nothing to resolve.
        if (!failList.Any())
        {
            return;
        }

        // Failures without resolutions are not passed on and stay as Revit left them.
        var allResolvable = failList
            .Where(fail => fail.HasResolutions())
            .ToList();

        failuresAccessor.ResolveFailures(allResolvable);
    }

    /// <summary>
    /// Null until an InitCommand overload has run.
    /// </summary>
    public IEnumerable<IDataExtractor> DataExtractors { get; private set; }

    /// <summary>
    /// Sets the documents on the document provider first, then resolves the extractors from the
    /// same shared container.
    /// </summary>
    public void InitCommand(Document activeRevitDocument, IEnumerable<Document> allDocuments)
    {
        Services.GetService<IDocumentProvider>().Reset(activeRevitDocument, allDocuments);
        DataExtractors = Services.GetServices<IDataExtractor>();
    }


    /// <summary>
    /// Does not reset the document provider or set Services; RunDataExtraction then skips logging
    /// if Services is still null.
    /// </summary>
    public void InitCommand(IServiceProvider serviceProvider)
    {
        DataExtractors = serviceProvider.GetServices<IDataExtractor>();
    }

    /// <summary>
    /// Returns the elements merged so far, so a cancellation after two extractors yields those two
    /// extractors' elements, and no file is written.
    /// </summary>
    public HashSet<Element> RunDataExtraction_New(ISimpleJsonWriter simpleJsonWriter = null, CancellationToken cancellationToken = default)
    {

        // A static logger, so every run replaces the one used by any earlier run.
        MethodTimeLogger.Logger = new DataExtractorLogs();
        var elements = new HashSet<Element>();
        foreach (var dataExtractor in DataExtractors.OrderBy(x => x.ExtractorName))
        {
            if (cancellationToken.IsCancellationRequested)
                return elements;

            ReportProgress?.Invoke(this, new ReportProgressEventArgs { Progress = dataExtractor.ExtractorName, Task = "Extract Revit data..." });
            // UnionWith drops elements that the set already holds as equal, so an element returned
            // by two extractors appears once.
            elements.UnionWith(dataExtractor.Extract());
        }

        if (simpleJsonWriter != null && !cancellationToken.IsCancellationRequested)
        {
            simpleJsonWriter.Write(elements, "Assist_ExtractionData.json");
        }

        return elements;
    }


    /// <summary>
    /// Unlike RunDataExtraction_New, it returns indented JSON, and null instead of partial data
    /// when cancelled.
    /// </summary>
    public string RunDataExtraction(ISimpleJsonWriter simpleJsonWriter = null, CancellationToken cancellationToken = default)
    {

        MethodTimeLogger.Logger = new DataExtractorLogs();
        var elements = new HashSet<Element>();
        foreach (var dataExtractor in DataExtractors.OrderBy(x => x.ExtractorName))
        {
            if (cancellationToken.IsCancellationRequested)
                return null;

            ReportProgress?.Invoke(this, new ReportProgressEventArgs { Progress = dataExtractor.ExtractorName, Task = "Extract Revit data..." });
            // Services may be null after InitCommand(IServiceProvider), so extraction then runs
            // without start and end log entries.
            var logger = Services?.GetService<ILogger>();
            if (logger != null)
            {
                logger.Information("Start extracting {ExtractorName}", dataExtractor.ExtractorName);
                elements.UnionWith(dataExtractor.Extract());
                logger.Information("Done  extracting {ExtractorName}", dataExtractor.ExtractorName);
            }
            else
            {
                elements.UnionWith(dataExtractor.Extract());
            }
        }

        // Checked again because cancellation can arrive while the last extractor runs.
        if (cancellationToken.IsCancellationRequested)
            return null;

        // Both branches return the same JSON; a writer only adds the file write and one more
        // progress event.
        if (simpleJsonWriter == null)
        {
            return CreateJsonString(elements);
        }

        ReportProgress?.Invoke(this, new ReportProgressEventArgs { Progress = "Processing the data from Revit.", Task = "Processing data..." });
        simpleJsonWriter.Write(elements, "Assist_ExtractionData.json");

        return CreateJsonString(elements);
    }

    /// <summary>
    /// Indented, with enums written as names and null properties kept, unlike the compact output of
    /// HandleDesignAutomationReadyEvent.
    /// </summary>
    private static string CreateJsonString(object value)
    {
        var serializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Include
        };

        serializerSettings.Converters.Add(new StringEnumConverter());

        return JsonConvert.SerializeObject(value, Formatting.Indented, serializerSettings);
    }

    /// <summary>
    /// Progress carries an extractor name or status text, and Task names the current phase.
    /// </summary>
    public class ReportProgressEventArgs : EventArgs
    {
        public string Progress { get; set; }
        public string Task { get; set; }
    }
}
