using System;
using System.Globalization;
using Cyvovio.Core;
using Cyvovio.RuleEngine.Builders.Models;

namespace Cyvovio.RuleEngine.Builders.Extensions;

public static class RuleTypedValueExtensions
{
    /// <summary>
    /// The value of the property named <paramref name="name"/> (ignoring case) converted to T, or
    /// default when there is no such property or it has no value.
    /// </summary>
    public static T GetPropertyValue<T>(this RuleTypedValue config, string name)
    {
        var value = config.Properties?.Find(x => x.Name.IsEqualIgnoreCase(name))?.Value;
        if (value == null) return default;
        if (value is T typed) return typed;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
