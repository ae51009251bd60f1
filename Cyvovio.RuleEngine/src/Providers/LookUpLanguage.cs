namespace Cyvovio.RuleEngine.Providers
{
    /// <summary>
    /// Language of a lookup table; a rule names it as the prefix in "NL:Table".
    /// </summary>
    public enum LookUpLanguage
    {
        Undefined,
        Default,
        EN,
        NL,
        DE,
        FR
    }
}
