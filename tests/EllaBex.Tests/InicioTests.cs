/*
 * Tests what the app shows on opening, with the API off: the four tabs in order with their root
 * page types, and the About button opening the company site through the launcher. It also tests
 * the Food tab's menu web view, whose address changes for a scanned web address but not for other
 * scanned text.
 */
using System.Linq;
using EllaBex.Views;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace EllaBex.Tests
{
    public class InicioTests
    {
        [Fact]
        public void AppAbreAsQuatroAbas()
        {
            using (var telefone = new Telefone(comApi: false))
            {
                // Order matters, because Aba(n) in the other tests picks tabs by these positions.
                Assert.Equal(new[] { "Notícias", "Corrida", "Food", "Sobre" }, telefone.Main.Children.Select(p => p.Title));
                Assert.Equal(new[] { typeof(ItemsPage), typeof(RunningPage), typeof(FoodPage), typeof(AboutPage) },
                    telefone.Main.Children.Select(p => ((NavigationPage)p).RootPage.GetType()));
            }
        }

        [Fact]
        public void SobreAbreOSiteDaSoftcasa()
        {
            using (var telefone = new Telefone(comApi: false))
            {
                var sobre = telefone.Aba(3).RootPage;
                Assert.Equal("Sobre", sobre.Title);
                sobre.Descendants().OfType<Button>().Single().SendClicked();
                // The Launcher stub writes the address it opens to standard output, which Telefone
                // keeps in Saida.
                Assert.Contains("[Launcher] http://www.softcasa.example/", telefone.Saida);
            }
        }

        [Fact]
        public void FoodMostraOCardapioEAbreSoEnderecosWebLidos()
        {
            using (var telefone = new Telefone(comApi: false))
            {
                var aba = telefone.Aba(2);
                var food = aba.RootPage;
                var navegador = food.FindByName<WebView>("navegador");
                Assert.Equal("https://menu.example", navegador.Source);
                Assert.False(food.FindByName<ActivityIndicator>("loading").IsVisible);

                // Each pair is the scanned text and the web view source expected afterwards; the
                // PIX text is not a web address, so the source stays at what the first scan set.
                foreach (var (lido, mostrado) in new[] { ("https://food.example/cardapio", "https://food.example/cardapio"), ("PIX 00020126", "https://food.example/cardapio") })
                {
                    // The page's one toolbar item pushes the scanner onto the Food tab's
                    // navigation stack.
                    food.ToolbarItems.Single().Activate();
                    var leitor = Assert.IsType<ZXingScannerPage>(aba.CurrentPage);
                    leitor.RaiseScanResult(new Result(lido, null, null, BarcodeFormat.QR_CODE));
                    // In both cases the scan result closes the scanner and brings back the Food
                    // page.
                    Assert.Same(food, aba.CurrentPage);
                    Assert.Equal(mostrado, navegador.Source);
                }
            }
        }
    }
}
