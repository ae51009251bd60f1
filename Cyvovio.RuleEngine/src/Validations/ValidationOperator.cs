namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// How a ValidationCollection joins its sub validations. Upper case: the builder parses the
    /// upper-cased config value.
    /// </summary>
    public enum ValidationOperator
    {
        AND,
        OR
    }
}
