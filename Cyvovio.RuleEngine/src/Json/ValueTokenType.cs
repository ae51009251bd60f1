namespace Cyvovio.Json
{
    /// <summary>
    /// Kind of value a selector gave. Property marks a validator that only asks whether a value
    /// exists; ExpectedValueException a selection that failed with an explanation.
    /// </summary>
    public enum ValueTokenType
    {
        Undefined,
        Null,
        String,
        Integer,
        Float,
        Boolean,
        Array,
        Object,
        Property,
        ExpectedValueException
    }
}
