using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;

namespace Cyvovio.RuleEngine.Builders.Extensions;

public static class RuleTypedValueExtensions
{
    /// <summary>
    /// The value of the property named <paramref name="name"/> (ignoring case) as T, or default when
    /// there is no such property or it has no value.
    /// </summary>
    public static T GetPropertyValue<T>(this RuleTypedValue config, string name)
    {
        var value = config.Properties?.Find(x => x.Name.IsEqualIgnoreCase(name))?.Value;
        return value is T typed ? typed : default;
    }
}
