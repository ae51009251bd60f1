// A stand-in for Revit's application version (not the real thing): the stand-in answers as Revit 2027.
namespace Autodesk.Revit.ApplicationServices
{
    public partial class ControlledApplication
    {
        internal const string StandInVersion = "2027";

        public string VersionNumber => StandInVersion;
    }
}
