// Stand-in for the Seltara race API (http://api.server.example:6100/api/ in the app's Seltara.cs):
// a small server on 127.0.0.1, port 6100 unless --urls says otherwise, working on its own data
// file, dados.json. The app reaches it through HTTP_PROXY=http://127.0.0.1:6100.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

public class Runner
{
    public string RegistrationCode { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string SizeTShirt { get; set; }
    public string cpf { get; set; }
}

public class Dados
{
    public List<JsonElement> Feed { get; set; }
    public List<Runner> Runners { get; set; }
    public Dictionary<string, int> Stock { get; set; }
}

public static class SeltaraApi
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:6100");
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();

        var dados = JsonSerializer.Deserialize<Dados>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dados.json")));
        var gate = new object();
        Runner Find(string code) => dados.Runners.FirstOrDefault(r => r.RegistrationCode == code || r.cpf == code);

        app.MapGet("/api/Feed", () => dados.Feed);

        app.MapGet("/api/Runners/{code}", (string code) =>
        {
            lock (gate)
            {
                var runner = Find(code);
                return runner == null ? Results.NotFound() : Results.Json(runner);
            }
        });

        // Takes one of the asked size from the stock and gives back the runner's earlier size.
        app.MapPut("/api/Runners/{code}", (string code, Runner asked) =>
        {
            lock (gate)
            {
                var runner = Find(code);
                if (runner == null) return Results.NotFound();
                if (runner.SizeTShirt != asked.SizeTShirt)
                {
                    if (asked.SizeTShirt == null || !dados.Stock.TryGetValue(asked.SizeTShirt, out var left) || left == 0)
                        return Results.NoContent();
                    dados.Stock[asked.SizeTShirt] = left - 1;
                    if (runner.SizeTShirt != null) dados.Stock[runner.SizeTShirt]++;
                    runner.SizeTShirt = asked.SizeTShirt;
                }
                return Results.Json(runner);
            }
        });

        return app;
    }

    public static void Main(string[] args) => Build(args).Run();
}
