namespace VelleVia.Commands;

/// <summary>
/// Progress of a model validation: the step count reached, the percentage, the total number of
/// steps and the name of the current step.
/// </summary>
public class ValidateRevitModelProgressEventArgs(int currentProcess, int progressPercentage, int totalProcesses, string currentProcessName) : EventArgs
{
    public int CurrentProcess { get; } = currentProcess;
    public int ProgressPercentage { get; } = progressPercentage;
    public int TotalProcesses { get; } = totalProcesses;
    public string CurrentProcessName { get; } = currentProcessName;
}
