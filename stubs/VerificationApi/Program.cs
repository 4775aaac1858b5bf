// Stand-in for the outside verification service that DocumentVerify calls at AppSettings:baseurl.
// Every route answers 401 unless Authorization is "Basic " followed by Key from this program's appsettings.json.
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

app.Run();

record AccountRequest(string account_no, string ifsc, bool pennyless);
