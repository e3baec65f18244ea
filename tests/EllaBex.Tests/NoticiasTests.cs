/*
 * Tests the news tab against the test API. The loaded feed is stored, its spotlight title shown
 * first and the other items listed, and with the API stopped a refresh logs the failure yet keeps
 * the same news. Selecting an item opens a detail page with its texts, image and link, and the
 * spotlight's detail page links on to the kit page.
 */
using System.Linq;
using EllaBex.Models;
using EllaBex.ViewModels;
using EllaBex.Views;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xunit;

namespace EllaBex.Tests
{
    public class NoticiasTests
    {
        /// <summary>
        /// Waits until the view model has a spotlight with a description and is no longer busy,
        /// which means the feed has loaded.
        /// </summary>
        static ItemsPage Carregada(Telefone telefone)
        {
            var noticias = (ItemsPage)telefone.Aba(0).RootPage;
            var viewModel = (ItemsViewModel)noticias.BindingContext;
            Telefone.Esperar(() => viewModel.Spotlight.Description != null && !viewModel.IsBusy);
            return noticias;
        }

        /// <summary>
        /// Gives one string per list cell with its labels joined by spaces, such as Percurso
        /// divulgado 02/02/2026.
        /// </summary>
        static string[] Lista(ItemsPage noticias) => noticias.Descendants().OfType<ListView>().Single().Cells()
            .Select(c => string.Join(" ", c.Descendants().OfType<Label>().Select(l => l.Text))).ToArray();

        [Fact]
        public void FeedGuardaNoBancoMostraODestaqueEAListaEComApiForaMostraOQueGuardou()
        {
            using (var telefone = new Telefone())
            {
                var noticias = Carregada(telefone);
                // Three items are stored, while the page shows one in its first label and two in
                // the list.
                using (var banco = new DataBaseSeltara<Item>()) Assert.Equal(3, banco.BuscarTodos<Item>().Count);
                Assert.Equal("Retirada do kit", noticias.Descendants().OfType<Label>().First().Text);
                Assert.Equal(new[] { "Percurso divulgado 02/02/2026", "Inscrições abertas 10/01/2026" }, Lista(noticias));

                // The proxy still points at the stopped server's port, so the next request fails
                // to connect.
                telefone.DesligarApi();
                var lista = noticias.Descendants().OfType<ListView>().Single();
                lista.SendRefreshing();
                Telefone.Esperar(() => !lista.IsRefreshing);
                // The connection error's message reaches standard output, which Telefone keeps.
                Assert.Contains("Connection refused", telefone.Saida);
                Assert.Equal("Retirada do kit", noticias.Descendants().OfType<Label>().First().Text);
                Assert.Equal(new[] { "Percurso divulgado 02/02/2026", "Inscrições abertas 10/01/2026" }, Lista(noticias));
            }
        }

        [Fact]
        public void DetalheMostraANoticiaEAbreSeuLink()
        {
            using (var telefone = new Telefone())
            {
                var noticias = Carregada(telefone);
                var aba = (NavigationPage)telefone.Main.CurrentPage;
                var itens = ((ItemsViewModel)noticias.BindingContext).Items;
                var lista = noticias.Descendants().OfType<ListView>().Single();

                // Setting SelectedItem runs ItemsPage.OnItemSelected, which pushes the detail page
                // and then clears the selection.
                lista.SelectedItem = itens.Single(i => i.Id == 1);
                var detalhe = Assert.IsType<ItemDetailPage>(aba.CurrentPage);
                // The labels come in order: title, date, description, link.
                var textos = detalhe.Descendants().OfType<Label>().ToArray();
                Assert.Equal(new[] { "Inscrições abertas", "10/01/2026", "As inscrições para a Seltara Night Run estão abertas até 28 de fevereiro.", "https://nightrun.example/inscricoes" },
                    textos.Select(l => l.Text));
                Assert.Equal("https://images.nightrun.example/feed/inscricoes.png", detalhe.Descendants().OfType<CachedImage>().Single().Source);
                Assert.True(textos[3].IsVisible);
                ((TapGestureRecognizer)textos[3].GestureRecognizers.Single()).SendTapped(textos[3]);
                Assert.Contains("[Launcher] https://nightrun.example/inscricoes", telefone.Saida);
                aba.PopAsync();

                lista.SelectedItem = itens.Single(i => i.Id == 2);
                // Item 2's detail page hides its link label.
                Assert.False(aba.CurrentPage.Descendants().OfType<Label>().ElementAt(3).IsVisible);
                aba.PopAsync();

                // The first tap recognizer on the news page opens a detail page whose link label
                // leads to the kit page.
                noticias.Descendants().OfType<TapGestureRecognizer>().First().SendTapped(null);
                var link = aba.CurrentPage.Descendants().OfType<Label>().ElementAt(3);
                Assert.Equal("Clique aqui para gerar o QR Code", link.Text);
                Assert.True(link.IsVisible);
                ((TapGestureRecognizer)link.GestureRecognizers.Single()).SendTapped(link);
                Assert.IsType<NewItemPage>(aba.CurrentPage);
            }
        }
    }
}
