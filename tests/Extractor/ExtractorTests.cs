using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor;
using DesignAutomationFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Cyvovio.Tests.Extractor;

/// <summary>
/// The data extractor (005) on the sample model that ships with examples/DesignAutomation. The
/// tests share the add-in's static state (services, CommandSettings), so they run one at a time.
/// </summary>
[Collection("CommandSettings")]
public class ExtractorTests
{
    private static readonly string SampleModel = Path.Combine(FindRepositoryRoot(), "examples", "DesignAutomation", "sample-model.json");

    // Started once, as Design Automation loads the add-in once per process.
    private static readonly Lazy<Command> AddIn = new(() =>
    {
        var command = new Command();
        Assert.Equal(ExternalDBApplicationResult.Succeeded, command.OnStartup(new ControlledApplication(new AddInId(Guid.NewGuid()))));
        return command;
    });

    private static string FindRepositoryRoot()
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(directory.FullName, "Cyvovio.slnx")))
            directory = directory.Parent!;
        return directory.FullName;
    }

    private static bool RunAsDesignAutomation(Application application, string modelPath)
    {
        _ = AddIn.Value;
        Directory.CreateDirectory("results");
        return DesignAutomationBridge.SetDesignAutomationReady(new DesignAutomationData(application, modelPath));
    }

    /// <summary>
    /// Runs every registered extractor the way the add-in does and returns the records as the
    /// result file writes them.
    /// </summary>
    private static JArray Extract(ValidationMode mode = ValidationMode.All)
    {
        var command = AddIn.Value;
        var document = new Application().OpenDocumentFile(SampleModel);
        CommandSettings.ValidationMode = mode;
        CommandSettings.CurrentActiveView = (View)document.GetElement(new ElementId(6000));
        try
        {
            command.InitCommand(document, [document]);
            var json = JsonConvert.SerializeObject(command.RunDataExtraction_New(),
                new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
            return JArray.Parse(json);
        }
        finally
        {
            CommandSettings.ValidationMode = ValidationMode.All;
        }
    }

    private static JToken Value(JArray records, string type, long id, string path) =>
        records.Single(r => (string)r["type"] == type && (long)r["id"] == id).SelectToken("values." + path);

    [Fact]
    public void DesignAutomationRunWritesTheModelRecordsToResultJson()
    {
        File.Delete("results/result.json");

        Assert.True(RunAsDesignAutomation(new Application(), SampleModel));

        var records = JArray.Parse(File.ReadAllText("results/result.json"));
        Assert.Equal(3.048, (double)Value(records, "FamilyInstance", 1000, "unconnectedHeight.value"), 6);
        Assert.Equal("FZ-1", (string)Value(records, "Room", 2000, "p_6f0a2b1e-3c4d-4e5f-8a9b-0c1d2e3f4a5b.value"));
        Assert.Equal(["Area", "BasePoints", "CadFile", "Category", "Discipline", "ElectricalSystem", "Family", "FamilyInstance",
                "FamilySymbol", "Grid", "GroupInstance", "GroupType", "Level", "LinkInstance", "LinkType", "Material",
                "MechanicalSystem", "MechanicalSystemType", "Parameter", "Part", "PipingSystem", "PipingSystemType",
                "ProjectBasePoint", "ProjectInfo", "ProjectSurveyPoint", "Room", "Space", "SubCategory", "View", "View3D",
                "ViewSheet", "Workset"],
            records.Select(r => (string)r["type"]).Distinct().Order());
    }

    [Theory]
    [InlineData("{ \"elements\": [ ")]
    [InlineData("missing.json")]
    public void UnreadableModelEndsTheWorkItemUnsucceededWithTheErrorPrinted(string modelFileOrText)
    {
        var path = Path.GetFullPath(modelFileOrText.EndsWith(".json") ? modelFileOrText : "unreadable-model.json");
        if (!modelFileOrText.EndsWith(".json"))
            File.WriteAllText(path, modelFileOrText);
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Assert.False(RunAsDesignAutomation(new Application(), path));
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("ERROR...", output.ToString());
        Assert.Contains(modelFileOrText.EndsWith(".json") ? "missing.json" : "line 1", output.ToString());
    }

    [Fact]
    public void EveryRegisteredExtractorGivesRecords()
    {
        _ = Extract();
        var document = new Application().OpenDocumentFile(SampleModel);
        AddIn.Value.InitCommand(document, [document]);

        Assert.Equal(28, AddIn.Value.DataExtractors.Count());
        Assert.All(AddIn.Value.DataExtractors, extractor => Assert.NotEmpty(extractor.Extract()));
    }
}
