// Does what Design Automation (cloud Revit) does for the data extractor, and no more: starts the
// add-in (Command.OnStartup), hands it the work item's model file (opened in the Revit stand-in)
// through DesignAutomationReadyEvent, and reports whether the add-in marked the work item succeeded.
// The add-in writes results/result.json in the working directory.
// Usage: dotnet run --project examples/DesignAutomation -- [model.json]
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using CYVOVIO.RevitDataExtractor;
using DesignAutomationFramework;

var modelPath = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "sample-model.json"));

var application = new Application();
var addIn = new Command();
if (addIn.OnStartup(new ControlledApplication(new AddInId(Guid.Parse("5d3c5c8e-7c1a-4d2e-9a51-0a9a3f6b2c11")))) != ExternalDBApplicationResult.Succeeded)
    return 1;

// The work item's output folder.
Directory.CreateDirectory("results");
var succeeded = DesignAutomationBridge.SetDesignAutomationReady(new DesignAutomationData(application, modelPath));
Console.WriteLine(succeeded ? $"Succeeded: {Path.GetFullPath("results/result.json")}" : "Succeeded: false");
return succeeded ? 0 : 1;
