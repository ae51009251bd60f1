/*
 * Drives the Revit data extractor on a JSON sample model, either through DesignAutomationBridge,
 * which writes results/result.json, or by calling Command directly. One Command is started lazily
 * and shared. CommandSettings is static, so each run sets ValidationMode and the active view first
 * and resets the mode afterwards. Model variants are made by text-replacing the sample JSON into a
 * temp file, and Value finds one record by type and id and reads a path under its values. The
 * tests cover unit-converted values, record counts per ValidationMode, failure handling when a
 * transaction commits, and ConversionMapperR27 per spec.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor;
using CYVOVIO.RevitDataExtractor.Helpers;
using DesignAutomationFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Cyvovio.Tests.Extractor;

/// <summary>
/// The data extractor (CYVOVIO.RevitDataExtractor) on the sample model that ships with examples/DesignAutomation. Command's
/// services and CommandSettings are static and the add-in (VelleVia) sets them too, so these tests run
/// in the add-in tests' collection, one at a time.
/// </summary>
[Collection("WebService")]
public class ExtractorTests
{
    /// <summary>
    /// The path is resolved from the repository root, so the tests do not depend on the build
    /// output directory layout.
    /// </summary>
    internal static readonly string SampleModel = Path.Combine(FindRepositoryRoot(), "examples", "DesignAutomation", "sample-model.json");

    // Started once, as Design Automation loads the add-in once per process.
    private static readonly Lazy<Command> AddIn = new(() =>
    {
        // OnStartup must succeed before any extraction. The Lazy runs it at most once per test
        // process, whichever test touches AddIn first.
        var command = new Command();
        Assert.Equal(ExternalDBApplicationResult.Succeeded, command.OnStartup(new ControlledApplication(new AddInId(Guid.NewGuid()))));
        return command;
    });

    private static string FindRepositoryRoot()
    {
        // Walks up from the build output to the directory that holds Cyvovio.slnx. If no ancestor
        // has it, Parent becomes null and the loop throws.
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(directory.FullName, "Cyvovio.slnx")))
            directory = directory.Parent!;
        return directory.FullName;
    }

    private static bool RunAsDesignAutomation(Application application, string modelPath)
    {
        // Forces OnStartup before the bridge raises the ready event.
        _ = AddIn.Value;
        // Resets the static mode, because another test may have left it changed.
        CommandSettings.ValidationMode = ValidationMode.All;
        // The result file is written into results, so the directory must exist first.
        Directory.CreateDirectory("results");
        // Returns the bridge's success flag, which is false for a model that cannot be read.
        return DesignAutomationBridge.SetDesignAutomationReady(new DesignAutomationData(application, modelPath));
    }

    /// <summary>
    /// Runs every registered extractor the way the add-in does and returns the records as the
    /// result file writes them.
    /// </summary>
    private static JArray Extract(ValidationMode mode = ValidationMode.All, string model = null)
    {
        // Starting the add-in here too keeps the shared Command the one OnStartup configured.
        var command = AddIn.Value;
        var document = new Application().OpenDocumentFile(model ?? SampleModel);
        CommandSettings.ValidationMode = mode;
        // Element 6000 is the sample's view and serves as the active view that the
        // OnlyVisibleElements mode filters by.
        CommandSettings.CurrentActiveView = (View)document.GetElement(new ElementId(6000));
        try
        {
            // InitCommand must run before RunDataExtraction_New so the extractors know the
            // document.
            command.InitCommand(document, [document]);
            // Camel-case names give the record keys used by Value, such as "type", "id" and
            // "values".
            var json = JsonConvert.SerializeObject(command.RunDataExtraction_New(),
                new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
            return JArray.Parse(json);
        }
        finally
        {
            // Restored in finally so a failing extraction does not leave a narrower mode for the
            // next test.
            CommandSettings.ValidationMode = ValidationMode.All;
        }
    }

    private static string ModelFile(string json)
    {
        // Each variant gets its own temp subdirectory, so variants never overwrite each other.
        var path = Path.Combine(Directory.CreateTempSubdirectory("extractor-model-").FullName, "model.json");
        File.WriteAllText(path, json);
        return path;
    }

    /// <summary>
    /// Single throws when no record or several records match, so each type and id pair must be
    /// unique. SelectToken gives null for a path that is absent.
    /// </summary>
    private static JToken Value(JArray records, string type, long id, string path) =>
        records.Single(r => (string)r["type"] == type && (long)r["id"] == id).SelectToken("values." + path);

    [Fact]
    public void DesignAutomationRunWritesTheModelRecordsToResultJson()
    {
        Directory.CreateDirectory("results");
        // Deleting any earlier file makes the read below prove that this run wrote it.
        File.Delete("results/result.json");

        Assert.True(RunAsDesignAutomation(new Application(), SampleModel));

        var records = JArray.Parse(File.ReadAllText("results/result.json"));
        Assert.Equal(3.048, (double)Value(records, "FamilyInstance", 1000, "unconnectedHeight.value"), 6);
        // Shared parameters are keyed "p_" plus their GUID, the same shape as p_abc-1 in the rule
        // engine tests' model.
        Assert.Equal("FZ-1", (string)Value(records, "Room", 2000, "p_6f0a2b1e-3c4d-4e5f-8a9b-0c1d2e3f4a5b.value"));
    }

    [Fact]
    public void UnreadableModelEndsTheWorkItemUnsucceededWithTheErrorPrinted()
    {
        // Console output is captured to check what the work item prints, and restored in finally.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            // A missing file makes the bridge return false rather than throw.
            Assert.False(RunAsDesignAutomation(new Application(), Path.GetFullPath("missing.json")));
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("ERROR...", output.ToString());
        Assert.Contains("missing.json", output.ToString());
    }

    [Fact]
    public void EveryRegisteredExtractorGivesRecords()
    {
        var document = new Application().OpenDocumentFile(SampleModel);
        AddIn.Value.InitCommand(document, [document]);

        // 29 extractors are registered, and each must give at least one record from the sample
        // model.
        Assert.Equal(29, AddIn.Value.DataExtractors.Count());
        Assert.All(AddIn.Value.DataExtractors, extractor => Assert.NotEmpty(extractor.Extract()));
    }

    [Fact]
    public void FamiliesTypesAndInstancesCarryConvertedValuesMaterialsGeometryAndMepData()
    {
        var records = Extract();

        // Lengths, areas and volumes are checked in metric after conversion from Revit's internal
        // feet, to six decimals.
        Assert.Equal(27.870912, (double)Value(records, "FamilyInstance", 1000, "materialData[0].totalArea.value"), 6);
        Assert.Equal(5.017745, (double)Value(records, "FamilyInstance", 1000, "materialData[0].totalVolume.value"), 6);
        Assert.Equal("New Construction", (string)Value(records, "FamilyInstance", 1000, "phaseCreated"));
        Assert.Equal("anna", (string)Value(records, "FamilyInstance", 1000, "creator"));
        // The door's FromRoom is only known per phase.
        Assert.Equal(2000, (long)Value(records, "FamilyInstance", 1100, "fromRoom"));
        Assert.Equal(1000, (long)Value(records, "FamilyInstance", 1100, "hostId"));
        // Values with units are objects, so the number is read from their value member.
        Assert.Equal(0.9144, (double)Value(records, "FamilyInstance", 1100, "elevationFromLevel.value"), 6);
        Assert.Equal(92.90304, (double)Value(records, "FamilyInstance", 1200, "mepData.appLoadPhaseA.value"), 6);
        Assert.Equal(0.0566337, (double)Value(records, "FamilyInstance", 1400, "mepData.connectors[0].flow.value"), 6);
        Assert.Equal(16.404199, (double)Value(records, "FamilyInstance", 1400, "mepData.connectors[0].velocityPressure.value"), 6);
        Assert.Equal("Pressure", (string)Value(records, "FamilyInstance", 1400, "mepData.connectors[0].velocityPressure.spec"));
        Assert.Equal("Piping", (string)Value(records, "FamilyInstance", 1300, "mepData.mepType"));

        // The same solid at every detail level is one entry; the fine-only solid has a face without material.
        Assert.Equal(["U", "C", "M", "F"], Value(records, "FamilySymbol", 501, "solids[0].viewDetailLevels").Values<string>());
        // Ids such as the graphics style category come out as plain numbers.
        Assert.Equal(9002, (long)Value(records, "FamilySymbol", 501, "solids[0].graphicsStyleCategoryId"));
        Assert.False((bool)Value(records, "FamilySymbol", 501, "solids[1].allFacesHaveMaterial"));
        Assert.Equal(0.18, (double)Value(records, "FamilySymbol", 400, "layers[1].thickness.value"), 4);
        Assert.True((bool)Value(records, "FamilySymbol", 400, "layers[1].isCore"));
        Assert.Equal("Exterior", (string)Value(records, "FamilySymbol", 400, "function.label"));
        Assert.Equal("ThermalResistance", (string)Value(records, "FamilySymbol", 400, "thermalResistance.spec"));
        Assert.Equal(283.15, (double)Value(records, "FamilySymbol", 3101, "fluidTemperature.value"), 6);
        // Id 3101 is both a FamilySymbol and a PipingSystemType record; Value tells them apart by
        // type.
        Assert.Equal("All", (string)Value(records, "PipingSystemType", 3101, "calculations"));

        Assert.Equal("Wall", (string)Value(records, "Family", 500, "host"));
        Assert.Equal([0], Value(records, "Family", 500, "familyCategory.disciplines").Values<int>());
    }

    [Fact]
    public void SpatialElementsDatumsAndCoordinatesAreConvertedToMetricUnits()
    {
        var records = Extract();

        Assert.Equal(18.580608, (double)Value(records, "Room", 2000, "area.value"), 6);
        Assert.Equal(56.633693, (double)Value(records, "Room", 2000, "volume.value"), 6);
        Assert.Equal(1.2192, (double)Value(records, "Room", 2000, "computationHeight.value"), 6);
        Assert.Equal("New Construction", (string)Value(records, "Room", 2000, "phase"));
        // Boundary segments are listed by the id of the element that forms each segment.
        Assert.Equal([1000, 20], Value(records, "Room", 2000, "boundarySegmentIds").Values<long>());
        Assert.Equal("Level 1", (string)Value(records, "Space", 2100, "level"));
        Assert.Equal(23.22576, (double)Value(records, "Area", 2200, "area.value"), 6);
        Assert.Equal(25, (double)Value(records, "Area", 2200, "points[1][0]"));

        Assert.Equal(3.048, (double)Value(records, "Level", 11, "elevation.value"), 6);
        Assert.Equal("Level 1", (string)Value(records, "Level", 11, "monitoredLocalElementNames[0].name"));
        Assert.Equal(1, (double)Value(records, "Grid", 20, "direction.y.value"));
        Assert.Equal("Scope Box 1", (string)Value(records, "Grid", 20, "scopeBox"));
        Assert.Equal(60.96, (double)Value(records, "ProjectBasePoint", 4200, "sharedPosition.y.value"), 6);
        // 0.5236 is 30 degrees in radians, while the BasePoints record below gives its angle as
        // 30.0.
        Assert.Equal(0.5236, (double)Value(records, "ProjectBasePoint", 4200, "angle.value"), 6);
        Assert.Equal(30.0, (double)Value(records, "BasePoints", 4300, "angle.value"), 3);
        Assert.True((bool)Value(records, "BasePoints", 4300, "isActiveProjectLocation"));
    }

    [Fact]
    public void DocumentWideRecordsComeFromTheModel()
    {
        var records = Extract();

        Assert.True((bool)Value(records, "SubCategory", 9002, "isUsed"));
        Assert.False((bool)Value(records, "SubCategory", 9001, "isUsed"));
        Assert.Equal(1, (int)Value(records, "Material", 300, "usedCount"));
        Assert.True((bool)Value(records, "Parameter", 5000, "isUsed"));
        Assert.False((bool)Value(records, "Parameter", 5001, "isProjectParameter"));
        Assert.Equal("Text", (string)Value(records, "Parameter", 5000, "spec"));
        Assert.True((bool)Value(records, "LinkType", 4000, "isRvtFile"));
        Assert.Equal("NotFound", (string)Value(records, "CadFile", 4101, "linkStatus"));
        Assert.Equal("Level 1", (string)Value(records, "CadFile", 4101, "ownerView"));
        Assert.Equal(1, (int)Value(records, "PipingSystem", 3100, "pipingNetwork"));
        Assert.Equal("SupplyAir", (string)Value(records, "MechanicalSystem", 3200, "systemType"));
        Assert.Equal(2, (int)Value(records, "GroupInstance", 8101, "numberOfMembers"));
        Assert.Equal(3.048, (double)Value(records, "GroupInstance", 8101, "elevation.value"), 6);
        Assert.Equal([1000], Value(records, "Part", 8000, "sourceElements.hostElements").Values<long>());
        // Discipline records carry their name at the top level rather than under values.
        Assert.Equal("HVAC", (string)records.Single(r => (string)r["type"] == "Discipline" && (long)r["id"] == 2)["name"]);
        // The sample model yields exactly three Workset records.
        Assert.Equal(3, records.Count(r => (string)r["type"] == "Workset"));
        Assert.Equal([6000], Value(records, "ViewSheet", 6100, "placedViewIds").Values<long>());
        Assert.Equal("P-042", (string)Value(records, "ProjectInfo", 7000, "number"));
    }

    [Fact]
    public void AnInstanceThatCannotBeReadIsLeftOutAndTheInstancesAfterItAreKept()
    {
        // The wall, the first instance, names a creation phase that is no id.
        var model = ModelFile(File.ReadAllText(SampleModel).Replace("\"CreatedPhaseId\": 2, \"Creator\": \"anna\"", "\"CreatedPhaseId\": \"n/a\", \"Creator\": \"anna\""));

        var instances = Extract(model: model).Where(r => (string)r["type"] == "FamilyInstance").Select(r => (long)r["id"]).ToList();

        Assert.DoesNotContain(1000, instances);
        // Of the 7 instances extracted in mode All, only the unreadable wall is dropped, so
        // extraction continues past a failing instance.
        Assert.Equal(6, instances.Count);
    }

    [Fact]
    public void AFamilyTypeOfAUsedCategoryGivesOneRecord()
    {
        // The panelboard's category becomes structural foundations, one of the used categories.
        var records = Extract(model: ModelFile(File.ReadAllText(SampleModel).Replace("-2001040", "-2001300")));

        // Single shows the family type is not emitted twice when its category is also a used
        // category.
        Assert.Single(records, r => (string)r["type"] == "FamilySymbol" && (long)r["id"] == 1201);
    }

    [Fact]
    public void AZeroAreaRoomWithABoundaryIsRedundantAndOneWithoutIsNotEnclosed()
    {
        // Both rooms have zero area; only the first has boundary segments.
        var document = new Application().OpenDocumentFile(ModelFile("""
            { "title": "Rooms", "elements": [
              { "class": "Room", "id": 1, "name": "Redundant", "properties": { "Area": 0, "LocationPoint": [0, 0, 0],
                "BoundarySegments": [[{ "ElementId": 3, "Curve": [[0, 0, 0], [1, 0, 0]] }]] } },
              { "class": "Room", "id": 2, "name": "Not enclosed", "properties": { "Area": 0, "LocationPoint": [5, 0, 0] } } ] }
            """));
        // A null argument is enough for DistinguishSpatialTypes on these rooms.
        var spatialHelper = new SpatialHelper(null);

        Assert.Equal(SpatialState.Redundant, spatialHelper.DistinguishSpatialTypes((SpatialElement)document.GetElement(new ElementId(1))));
        Assert.Equal(SpatialState.NotEnclosed, spatialHelper.DistinguishSpatialTypes((SpatialElement)document.GetElement(new ElementId(2))));
    }

    /// <summary>
    /// Each narrower mode keeps the same or fewer records of every type. OnlyVisibleElements relies
    /// on the active view that Extract sets.
    /// </summary>
    [Theory]
    [InlineData(ValidationMode.All, 3, 6, 7, 2, 2, 2, 2)]
    [InlineData(ValidationMode.OnlyActiveElements, 2, 5, 7, 1, 1, 1, 1)]
    [InlineData(ValidationMode.OnlyVisibleElements, 1, 2, 3, 1, 1, 1, 1)]
    public void ValidationModeSelectsTheElementsTheExtractorsKeep(ValidationMode mode, int families, int symbols, int instances,
        int materials, int rooms, int sheets, int views)
    {
        var records = Extract(mode);

        int Count(string type) => records.Count(r => (string)r["type"] == type);
        Assert.Equal([families, symbols, instances, materials, rooms, sheets, views],
            new[] { Count("Family"), Count("FamilySymbol"), Count("FamilyInstance"), Count("Material"), Count("Room"), Count("ViewSheet"), Count("View") });
    }

    /// <summary>
    /// A failure posted in a transaction after the work item started: Command's FailuresProcessing
    /// handler and the registered failures processor delete warnings and resolve what can be
    /// resolved; an error without resolutions is left and rolls the transaction back.
    /// </summary>
    [Theory]
    [InlineData(FailureSeverity.Warning, false, TransactionStatus.Committed)]
    [InlineData(FailureSeverity.Error, true, TransactionStatus.Committed)]
    [InlineData(FailureSeverity.Error, false, TransactionStatus.RolledBack)]
    public void FailuresAreHandledWhenATransactionCommits(FailureSeverity severity, bool hasResolution, TransactionStatus expected)
    {
        var application = new Application();
        Assert.True(RunAsDesignAutomation(application, SampleModel));
        // -1 marks that the test's handler never ran. The handler is added after Command's, so it
        // sees the messages left after Command's handling.
        var left = -1;
        application.FailuresProcessing += (_, e) => left = e.GetFailuresAccessor().GetFailureMessages().Count;
        var id = new FailureDefinitionId(Guid.NewGuid());
        var definition = FailureDefinition.CreateFailureDefinition(id, severity, "Test failure");
        if (hasResolution)
            definition.AddResolutionType(FailureResolutionType.DeleteElements, "Delete", typeof(object));
        var document = application.Documents.Single();

        using var transaction = new Transaction(document);
        transaction.Start("Post a failure");
        document.PostFailure(new FailureMessage(id));

        Assert.Equal(expected, transaction.Commit());
        // On commit no message is left; on rollback the unresolved error is still there.
        Assert.Equal(expected == TransactionStatus.Committed ? 0 : 1, left);
    }

    [Fact]
    public void RegisteredFailuresProcessorResolvesFailuresOutsideADesignAutomationRun()
    {
        // Starting the add-in registers the failures processor; the document is then opened
        // directly, without a Design Automation run.
        _ = AddIn.Value;
        var document = new Application().OpenDocumentFile(SampleModel);
        var id = new FailureDefinitionId(Guid.NewGuid());
        FailureDefinition.CreateFailureDefinition(id, FailureSeverity.Error, "Test failure")
            .AddResolutionType(FailureResolutionType.Default, "Fix", typeof(object));

        using var transaction = new Transaction(document);
        transaction.Start("Post a failure");
        document.PostFailure(new FailureMessage(id));

        // An error that has a Default resolution is resolved and the transaction commits.
        Assert.Equal(TransactionStatus.Committed, transaction.Commit());
    }

    [Theory]
    [InlineData("Slope", 0.02, 2.0, "Slope")]
    [InlineData("CoolingLoadDividedByVolume", 1.0, 3.280840, "PowerPerVolume")]
    [InlineData("PipeMassPerUnitLength", 1.0, 3.280840, "MassPerLength")]
    [InlineData("HvacRoughness", 0.005, 0.001524, "Length")]
    [InlineData("PipingMassPerTime", 2.0, 2.0, "MassPerTime")]
    [InlineData("LinearMoment", 1.0, 0.3048, "LinearMoment")]
    [InlineData("Pulsation", 2.0, 2.0, "AngularVelocity")]
    [InlineData("SpecificHeatOfVaporization", 1.0, 0.09290304, "EnergyEfficiency")]
    [InlineData("Custom", 4.2, 4.2, "")]
    public void ConversionMapperConvertsInternalUnitsToTheSpecUnit(string dataType, double value, double expected, string spec)
    {
        // The SpecTypeId property is looked up by name so that InlineData can pass the data type
        // as a string.
        var definition = new InternalDefinition("Test", (ForgeTypeId)typeof(SpecTypeId).GetProperty(dataType)!.GetValue(null), null);

        // Slope 0.02 becomes 2.0, a factor of 100. HvacRoughness 0.005 becomes 0.005 × 0.3048 =
        // 0.001524 and is reported as Length. Mass per time and pulsation keep their value, and
        // Custom keeps its value with an empty spec.
        var unit = new ConversionMapperR27().ConvertToCyvovioUnit(definition, value);

        // Compared to five decimals, so 3.280840 stands for the converted factor within that
        // precision.
        Assert.Equal(expected, unit.Value, 5);
        Assert.Equal(spec, unit.Spec);
    }
}
