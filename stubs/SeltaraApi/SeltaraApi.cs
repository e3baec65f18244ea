// Stand-in for the Seltara race API (https://api.server.example:6100/api/ in the app's Seltara.cs):
// a small server on 127.0.0.1, port 6100 unless --urls says otherwise, working on its own data
// file, dados.json. The app reaches it through HTTPS_PROXY=http://127.0.0.1:6100: the port answers
// the proxy's CONNECT, then speaks TLS as api.server.example with a certificate made at start and
// written beside it to api.server.example.crt, which the app's machine is to trust.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Connections;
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
    public static readonly X509Certificate2 Certificate = CreateCertificate();

    static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=api.server.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("api.server.example");
        request.CertificateExtensions.Add(names.Build());
        return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
    }

    // The proxy's part: reads the CONNECT request and answers 200, so the tunnel carries TLS.
    static async Task Connect(ConnectionContext connection, ConnectionDelegate next)
    {
        var input = connection.Transport.Input;
        while (true)
        {
            var read = await input.ReadAsync();
            var reader = new SequenceReader<byte>(read.Buffer);
            if (reader.TryReadTo(out ReadOnlySequence<byte> head, "\r\n\r\n"u8))
            {
                var isConnect = Encoding.ASCII.GetString(head.ToArray()).StartsWith("CONNECT ");
                input.AdvanceTo(reader.Position);
                if (!isConnect) return;
                break;
            }
            input.AdvanceTo(read.Buffer.Start, read.Buffer.End);
            if (read.IsCompleted) return;
        }
        await connection.Transport.Output.WriteAsync("HTTP/1.1 200 Connection established\r\n\r\n"u8.ToArray());
        await next(connection);
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:6100");
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureEndpointDefaults(port =>
        {
            port.Use(next => connection => Connect(connection, next));
            port.UseHttps(Certificate);
        }));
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

    public static void Main(string[] args)
    {
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "api.server.example.crt"), Certificate.ExportCertificatePem());
        Build(args).Run();
    }
}
