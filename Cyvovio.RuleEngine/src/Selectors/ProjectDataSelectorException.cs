using System;

namespace Cyvovio.RuleEngine.Selectors;

/// <summary>
/// Exception thrown when project data selection fails
/// </summary>
public class ProjectDataSelectorException : Exception
{
    public ProjectDataSelectorException(string message) : base(message)
    {
    }

    /// <summary>
    /// Keeps the underlying failure as InnerException so its stack trace survives.
    /// </summary>
    public ProjectDataSelectorException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
