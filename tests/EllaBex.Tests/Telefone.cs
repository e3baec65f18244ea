/*
 * Everything Telefone changes is process-wide: the console, the default HTTP proxy, the alert
 * handler, the trusted roots and the database tables. That is why the assembly runs its tests one
 * at a time. Each test creates one in a using block; the constructor sets this state before
 * creating App, and Dispose puts back the console and the alert handler, stops the API and removes
 * the certificate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using EllaBex;
using EllaBex.Models;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EllaBex.Tests
{
    // Plays the phone for a test: starts App and shows its MainPage as the platform does, answers
    // its alerts with yes, keeps what it writes to standard output, and points its HTTP at the
    // test's own copy of the race API (or at that copy's closed port), whose certificate it trusts
    // while it runs.
    public sealed class Telefone : IDisposable
    {
        static Telefone()
        {
            // On Linux, .NET takes the local application-data folder from XDG_DATA_HOME, so
            // anything kept there goes to a temporary folder for this test process.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "ellabex-testes-" + Environment.ProcessId));
        }

        /// <summary>
        /// The writer in use before the constructor, put back by Dispose.
        /// </summary>
        readonly TextWriter console = Console.Out;
        readonly StringWriter saida = new StringWriter();
        WebApplication api;

        public readonly List<string> Alertas = new List<string>();
        public TabbedPage Main { get; }
        public string Saida { get { lock (saida) return saida.ToString(); } }

        public Telefone(bool comApi = true)
        {
            // Both tables are emptied first, so each test starts with no stored news or runners.
            using (var banco = new DataBaseSeltara<Item>()) banco.ExcluirTodos();
            using (var banco = new DataBaseSeltara<Atleta>()) banco.ExcluirTodos();
            Console.SetOut(TextWriter.Synchronized(saida));
            // Trusting the API's self-signed certificate lets the app's HTTPS requests reach it
            // through the proxy.
            using (var raizes = new X509Store(StoreName.Root, StoreLocation.CurrentUser, OpenFlags.ReadWrite)) raizes.Add(SeltaraApi.Certificate);
            // Each alert is kept as its title and message joined by a space, the form Alertou
            // looks for.
            Page.AlertHandler = (titulo, mensagem, sim, nao) => { lock (Alertas) Alertas.Add(titulo + " " + mensagem); return true; };
            // Starting and then stopping the API leaves the proxy on a real port with nothing
            // listening, so requests are refused.
            LigarApi();
            if (!comApi) DesligarApi();
            Main = (TabbedPage)new App().MainPage;
            Main.SendAppearing();
        }

        public void LigarApi()
        {
            // Port 0 lets the system pick a free port, which is read back from api.Urls.
            api = SeltaraApi.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            api.StartAsync().Wait();
            // HttpClients without a proxy of their own use this one, so the app's requests reach
            // the stub as CONNECT tunnels.
            HttpClient.DefaultProxy = new WebProxy("127.0.0.1", new Uri(api.Urls.First()).Port);
        }

        public void DesligarApi()
        {
            // Null keeps Dispose from stopping the API a second time.
            api.StopAsync().Wait();
            api = null;
        }

        public NavigationPage Aba(int indice)
        {
            Main.CurrentPage = Main.Children[indice];
            return (NavigationPage)Main.CurrentPage;
        }

        public bool Alertou(string texto)
        {
            lock (Alertas) return Alertas.Contains(texto);
        }

        /// <summary>
        /// Polls every 50 ms for up to 15 seconds, and the final check fails the test if the
        /// condition never held.
        /// </summary>
        public static void Esperar(Func<bool> condicao)
        {
            var relogio = Stopwatch.StartNew();
            while (!condicao() && relogio.Elapsed < TimeSpan.FromSeconds(15)) Thread.Sleep(50);
            Assert.True(condicao());
        }

        public void Dispose()
        {
            Main.SendDisappearing();
            api?.StopAsync().Wait();
            using (var raizes = new X509Store(StoreName.Root, StoreLocation.CurrentUser, OpenFlags.ReadWrite)) raizes.Remove(SeltaraApi.Certificate);
            Console.SetOut(console);
            Page.AlertHandler = null;
        }
    }
}
