// A stand-in for the Cyvovio web service (not the real thing): the endpoints that the project's
// API clients call, answering from the JSON files of the data folder given with --data, keeping
// what is posted (ignore list, validation summaries) in memory, and handing out bearer tokens at
// sign-in (users from users.json) that every other endpoint requires.
// Start: dotnet run --project stubs/CyvovioApi -- --urls http://127.0.0.1:PORT --data FOLDER
// (dotnet run starts it in stubs/CyvovioApi, so a relative FOLDER such as sample-data is taken from there).
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var dataFolder = Path.GetFullPath(builder.Configuration["data"] ?? "sample-data");
if (!Directory.Exists(dataFolder))
    throw new DirectoryNotFoundException($"Data folder not found: {dataFolder}");
var app = builder.Build();

var tokens = new ConcurrentDictionary<string, JsonObject>();
var summaries = new ConcurrentQueue<JsonNode>();
var ignoreList = new List<JsonObject>();
foreach (var item in ReadData("ignore-list.json")?.AsArray() ?? new JsonArray())
    ignoreList.Add(item!.AsObject().DeepClone().AsObject());

// Every call but sign-in needs "Authorization: Bearer <token>" with a token handed out here.
app.Use(async (context, next) =>
{
    var header = context.Request.Headers.Authorization.ToString();
    var token = header.StartsWith("Bearer ") ? header["Bearer ".Length..] : "";
    if (context.Request.Path != "/api/auth/sign-in" && !tokens.ContainsKey(token))
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    context.Items["user"] = tokens.GetValueOrDefault(token);
    await next();
});

var api = app.MapGroup("/api");

api.MapPost("/auth/sign-in", (JsonObject logIn) =>
{
    var user = ReadData("users.json")?.AsArray().Select(u => u!.AsObject()).FirstOrDefault(u =>
        string.Equals((string?)u["username"], (string?)logIn["username"], StringComparison.OrdinalIgnoreCase) &&
        (string?)u["password"] == (string?)logIn["password"]);
    if (user is null)
        return Results.Unauthorized();

    var info = user.DeepClone().AsObject();
    info.Remove("password");
    var token = Guid.NewGuid().ToString("N");
    tokens[token] = info;
    var answer = info.DeepClone().AsObject();
    answer["token"] = token;
    return Results.Json(answer);
});

api.MapGet("/auth/me", (HttpContext context) => Results.Json(context.Items["user"]));

api.MapGet("/projects/{projectId}/rules", (string projectId) =>
    JsonOrNotFound(ReadData("projects", projectId, "rules.json")));

api.MapGet("/projects/{projectId}/models/model-is-registered/{modelUrn}", (string projectId, string modelUrn) =>
{
    var project = FindProject(projectId);
    if (project is null)
        return Results.NotFound();

    var model = project["models"]?.AsArray().FirstOrDefault(m => (string?)m!["modelUrn"] == modelUrn);
    return Results.Json(new JsonObject
    {
        ["modelExists"] = model is not null,
        ["modelId"] = (string?)model?["modelId"] ?? Guid.Empty.ToString(),
        ["projectId"] = projectId,
        ["companyId"] = (string?)project["companyId"]
    });
});

api.MapGet("/ignore-list/{companyId}/{projectId}/{modelId}", (string companyId, string projectId, string modelId) =>
{
    lock (ignoreList)
        return Results.Json(new JsonArray(ignoreList.Where(i => (string?)i["companyId"] == companyId &&
            (string?)i["projectId"] == projectId && (string?)i["modelId"] == modelId)
            .Select(i => (JsonNode)i.DeepClone()).ToArray()));
});

// Items without id are added under a new id; items with a known id replace the stored one.
// The posted items come back as stored.
api.MapPost("/ignore-list/add-or-update", (JsonArray items) =>
{
    var stored = new JsonArray();
    lock (ignoreList)
    {
        foreach (var item in items.Select(i => i!.AsObject().DeepClone().AsObject()))
        {
            if (string.IsNullOrEmpty((string?)item["id"]))
                item["id"] = Guid.NewGuid().ToString();
            ignoreList.RemoveAll(i => (string?)i["id"] == (string?)item["id"]);
            ignoreList.Add(item);
            stored.Add(item.DeepClone());
        }
    }
    return Results.Json(stored);
});

api.MapPost("/validation-summaries", (JsonObject summary) =>
{
    summaries.Enqueue(summary);
    return Results.Ok();
});

api.MapGet("/validation-summaries", () => Results.Json(new JsonArray(summaries.Select(s => s.DeepClone()).ToArray())));

api.MapGet("/projects/{projectId}/report-templates", (string projectId) =>
    JsonOrNotFound(ReadData("projects", projectId, "report-templates.json")));

// The template's theme folder (themes/<theme>) is zipped on each call.
api.MapGet("/projects/{projectId}/report-templates/{templateId}/theme", (string projectId, string templateId) =>
{
    var template = ReadData("projects", projectId, "report-templates.json")?.AsArray()
        .FirstOrDefault(t => (string?)t!["id"] == templateId);
    var theme = (string?)template?["theme"];
    var folder = theme is null ? null : DataPath("themes", theme);
    if (folder is null || !Directory.Exists(folder))
        return Results.NotFound();

    var zip = new MemoryStream();
    ZipFile.CreateFromDirectory(folder, zip);
    return Results.File(zip.ToArray(), "application/zip", $"{theme}.zip");
});

// Without a language the table is lookup-tables/<name>.json, with one lookup-tables/<language>/<name>.json.
api.MapGet("/lookup-tables/{name}", (string name, string? language) =>
    JsonOrNotFound(string.IsNullOrEmpty(language)
        ? ReadData("lookup-tables", name + ".json")
        : ReadData("lookup-tables", language, name + ".json")));

api.MapGet("/companies/{companyId}/projects/{projectId}/project-data", (string companyId, string projectId) =>
    (string?)FindProject(projectId)?["companyId"] == companyId
        ? JsonOrNotFound(ReadData("projects", projectId, "project-data.json"))
        : Results.NotFound());

app.Run();

JsonObject? FindProject(string projectId) =>
    ReadData("projects.json")?.AsArray().FirstOrDefault(p => (string?)p!["id"] == projectId)?.AsObject();

IResult JsonOrNotFound(JsonNode? node) => node is null ? Results.NotFound() : Results.Json(node);

// Path parts from a request may only name a file or folder inside the data folder.
string? DataPath(params string[] parts) =>
    parts.Any(p => p.Length == 0 || p != Path.GetFileName(p) || p == "..") ? null : Path.Combine([dataFolder, .. parts]);

JsonNode? ReadData(params string[] parts)
{
    var path = DataPath(parts);
    return path is not null && File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) : null;
}
