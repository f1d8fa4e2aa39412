// Stand-in for two outside servers (see the README): the licence portal, which refuses every
// registration, and the fleet API (api.php ... getdrivers), which answers the user and key it is
// configured with by the drivers of its data file, and anyone else with "Benutzer nicht authorisiert".
// Usage: dotnet run --project stubs/ExternalServices (http://127.0.0.1:5100, see appsettings.json).
public static class ExternalServices
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var app = builder.Build();
        var fleetApi = app.Configuration.GetSection("FleetApi");

        app.MapPost("/api/License/RegisterLicence", () => Results.StatusCode(StatusCodes.Status403Forbidden));

        app.MapGet("/api.php", (HttpRequest request) =>
        {
            if (request.Query["APIUSER"] != fleetApi["User"] || request.Query["APIKEY"] != fleetApi["Key"])
            {
                return Results.Text("Benutzer nicht authorisiert");
            }
            var driversFile = Path.Combine(AppContext.BaseDirectory, fleetApi["DriversFile"]);
            return Results.Text(File.ReadAllText(driversFile), "application/json");
        });
        return app;
    }
}
