using Newtonsoft.Json;
using Serilog;

namespace VelleVia.Shared;

public interface ISimpleJsonWriter
{
    void Write(object data, string fileName);
}

/// <summary>
/// Writes an object as JSON into a file in Location, when Enabled.
/// </summary>
public class SimpleJsonWriter : ISimpleJsonWriter
{
    private readonly ILogger _logger;

    public SimpleJsonWriter(ILogger logger)
    {
        _logger = logger;
    }

    public bool Enabled { get; set; }
    public string Location { get; set; }

    /// <summary>
    /// Does nothing when disabled; a failed write is logged, not thrown.
    /// </summary>
    public void Write(object data, string fileName)
    {
        if (!Enabled)
            return;

        var path = Path.Combine(Location, fileName);
        try
        {
            Directory.CreateDirectory(Location);
            File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Could not write {Path}", path);
        }
    }
}
