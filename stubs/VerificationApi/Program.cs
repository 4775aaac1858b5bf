// Stand-in for the outside verification service that DocumentVerify calls at AppSettings:baseurl.
// Every route answers 401 unless Authorization is "Basic " followed by Key from this program's appsettings.json.
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;

const string gstinPattern = "[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z][A-Z0-9]Z[A-Z0-9]";
const string panPattern = "(?<![A-Z0-9])[A-Z]{5}[0-9]{4}[A-Z](?![A-Z0-9])";
var images = new ConcurrentDictionary<string, byte[]>();

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
string key = app.Configuration["Key"]!;

app.Use(async (context, next) =>
{
    if (context.Request.Headers.Authorization != "Basic " + key)
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    await next();
});

// Penny-less bank account check against the accounts listed in appsettings.json
app.MapPost("/api/v1/public/finanx/acc", (AccountRequest request) =>
{
    var account = app.Configuration.GetSection("Accounts").GetChildren()
        .FirstOrDefault(a => a["accno"] == request.account_no && a["ifsc"] == request.ifsc);

    if (account == null)
    {
        return Results.Json(new { valid = false });
    }
    return Results.Json(new { valid = true, name = account["name"], status = "ACTIVE" });
});

// Keeps an uploaded image in memory under a new id
app.MapPost("/api/v1/public/media/image/multipart", async (IFormFile file) =>
{
    string id = Guid.NewGuid().ToString("N");
    using var memory = new MemoryStream();
    await file.CopyToAsync(memory);
    images[id] = memory.ToArray();
    return Results.Json(new { _id = id });
}).DisableAntiforgery();

// Reading a certificate or a card: the kept image is read as text and searched for the number
IResult Extract(ImageRequest request, string pattern, string field)
{
    if (!images.TryGetValue(request.image, out var bytes))
    {
        return Results.Json(new { valid = false, message = "Unknown image" });
    }
    var match = Regex.Match(Encoding.UTF8.GetString(bytes), pattern);
    if (!match.Success)
    {
        return Results.Json(new { valid = false, message = "No " + field + " found in the image" });
    }
    return Results.Json(new Dictionary<string, object> { ["valid"] = true, [field] = match.Value });
}

app.MapPost("/api/v1/public/xtract/gst", (ImageRequest request) => Extract(request, gstinPattern, "gstin"));
app.MapPost("/api/v1/public/xtract/pan", (ImageRequest request) => Extract(request, panPattern, "pan"));

// GST registry: a well-formed GSTIN is active, holding its PAN and state code
app.MapPost("/api/v1/public/corpx/gstin", (GstinRequest request) =>
{
    if (!Regex.IsMatch(request.gstin, "^" + gstinPattern + "$"))
    {
        return Results.Json(new { valid = false });
    }
    return Results.Json(new { valid = true, active = true, pan = request.gstin.Substring(2, 10), stateCode = request.gstin.Substring(0, 2) });
});

app.Run();

record AccountRequest(string account_no, string ifsc, bool pennyless);
record ImageRequest(string image);
record GstinRequest(string gstin, bool wait_for_processing);
