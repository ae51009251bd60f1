// A stand-in for the Nice3point.Revit.Extensions package (not the real thing): the extension
// methods the project calls.
using Autodesk.Revit.DB;

namespace Nice3point.Revit.Extensions
{
    public static class ElementExtensions
    {
        /// <summary>
        /// The element's own parameter when it has a value, otherwise its type's parameter, otherwise
        /// the element's valueless parameter or null.
        /// </summary>
        public static Parameter FindParameter(this Element element, ForgeTypeId parameter)
        {
            var instanceParameter = element.GetParameter(parameter);
            if (instanceParameter is { HasValue: true })
                return instanceParameter;
            var type = element.Document.GetElement(element.GetTypeId());
            return type?.GetParameter(parameter) ?? instanceParameter;
        }

        public static Parameter FindParameter(this Element element, BuiltInParameter parameter) =>
            element.FindParameter(ParameterUtils.GetParameterTypeId(parameter));

        public static T Cast<T>(this Element element) where T : Element => (T)element;
    }

    public static class ParameterExtensions
    {
        public static bool AsBool(this Parameter parameter) => parameter.AsInteger() == 1;
    }

    public static class LabelExtensions
    {
        public static string ToLabel(this ForgeTypeId typeId) => typeId.Label ?? typeId.TypeId;
    }
}
