using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Serilog;
using VelleVia.Provider;
using VelleVia.Provider.Api;
using VelleVia.Provider.Models;

namespace Cyvovio.Tests.Provider;

/// <summary>
/// Starts the built web-service stand-in (stubs/CyvovioApi) on a free loopback port with a copy of
/// its sample data, and stops it after the tests of the collection. Tests that set the static
/// TokenProvider.Token join the collection, so they do not run at the same time.
/// </summary>
public sealed class WebServiceFixture : IDisposable
{
    private readonly Process _process;

    public string ApiUrl { get; }
    public string DataFolder { get; }
    public ILogger Logger { get; } = new LoggerConfiguration().CreateLogger();

    public WebServiceFixture()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "Cyvovio.slnx")))
            root = root.Parent ?? throw new InvalidOperationException("Cyvovio.slnx not found above the tests");

        // bin/<Configuration>/<TargetFramework>/: the stand-in is built in the same configuration.
        var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent!.Name;
        var standIn = Path.Combine(root.FullName, "stubs", "CyvovioApi");
        var dll = Path.Combine(standIn, "bin", configuration, "net10.0", "CyvovioApi.dll");

        DataFolder = Directory.CreateTempSubdirectory("cyvovio-api-").FullName;
        var sampleData = Path.Combine(standIn, "sample-data");
        foreach (var file in Directory.GetFiles(sampleData, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(DataFolder, Path.GetRelativePath(sampleData, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        // A project whose rules body is an object instead of an array.
        Directory.CreateDirectory(Path.Combine(DataFolder, "projects", "p-2"));
        File.WriteAllText(Path.Combine(DataFolder, "projects", "p-2", "rules.json"), "{ \"rules\": [] }");

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var baseUrl = $"http://127.0.0.1:{port}";
        ApiUrl = baseUrl + "/api/";
        _process = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { dll, "--urls", baseUrl, "--data", DataFolder },
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        })!;
        _process.OutputDataReceived += (_, _) => { };
        _process.ErrorDataReceived += (_, _) => { };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();

        using var client = new HttpClient();
        for (var attempt = 0; ; attempt++)
        {
            try
            {
                client.GetAsync(ApiUrl + "auth/me").GetAwaiter().GetResult();
                break;
            }
            catch (HttpRequestException) when (attempt < 100 && !_process.HasExited)
            {
                Thread.Sleep(200);
            }
        }
    }

    /// <summary>
    /// Signs in the sample user through the provider and sets TokenProvider.Token.
    /// </summary>
    public string SignIn()
    {
        var (result, user) = new CyvovioApiProvider(ApiUrl, Logger)
            .LogIn(new LogInModel { Username = "anna@example.com", Password = "anna-secret" }).GetAwaiter().GetResult();
        Assert.True(result.IsSuccessful, result.Message);
        TokenProvider.Token = (string)Newtonsoft.Json.Linq.JObject.Parse(user.ToFlatString())["token"];
        return TokenProvider.Token;
    }

    public void Dispose()
    {
        _process.Kill(true);
        _process.WaitForExit();
        Directory.Delete(DataFolder, true);
    }
}

[CollectionDefinition("WebService")]
public class WebServiceCollection : ICollectionFixture<WebServiceFixture>
{
}
