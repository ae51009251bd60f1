// Does Revit's part for the add-in and no more, in the Revit stand-in: loads the add-in named by
// its manifest (VelleVia.addin) and starts it, opens the model file given on the command line and
// makes it the active document, then shuts the add-in down.
// Run: dotnet run --project examples/Revit -- MODEL.json
// (the add-in reads appsettings.json beside it: ApiUrl points at the web-service stand-in, Project
// names the project worked on)
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using VelleVia.Utils;

if (args.Length != 1)
{
    Console.Error.WriteLine("Usage: RevitExample MODEL.json");
    return 1;
}

var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "VelleVia.addin")).Root!.Element("AddIn")!;
var assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, manifest.Element("Assembly")!.Value));
var addIn = (IExternalApplication)Activator.CreateInstance(assembly.GetType(manifest.Element("FullClassName")!.Value, true)!)!;

var uiApplication = new UIApplication(new Application());
var controlledApplication = new UIControlledApplication(uiApplication, new AddInId(Guid.Parse(manifest.Element("AddInId")!.Value)));
var startup = addIn.OnStartup(controlledApplication);
Console.WriteLine($"OnStartup: {startup} (Revit {AssistData.RevitVersion}, user folder {AssistData.UserFolder}, web service {AssistData.Config["ApiUrl"]})");
if (startup != Result.Succeeded)
{
    return 1;
}

var uiDocument = uiApplication.OpenAndActivateDocument(Path.GetFullPath(args[0]));
Console.WriteLine($"Active document: {AssistData.RevitModelName} ({AssistData.RevitModelGuid}), active view: {uiDocument.ActiveView?.Name}");

Console.WriteLine($"OnShutdown: {addIn.OnShutdown(controlledApplication)}");
return 0;
