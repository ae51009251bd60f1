/*
 * Declares an asynchronous CreateMetaData step plus read-only, nullable JObject properties for
 * metadata and for all data.
 */
using Jsonata.Net.Native.Json;
using System.Threading.Tasks;

namespace VelleVia.Utils.ReportGenerator;

public interface IMetadataProvider
{
    Task CreateMetaData();
    public JObject? MetaData { get; }

    public JObject? AllData { get; }
}
