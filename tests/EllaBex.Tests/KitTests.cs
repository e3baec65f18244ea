/*
 * Tests the kit page against the test's own API. A reservation that succeeds stores the runner,
 * shows a QR code and a map link, comes back on reopening, and lets the size be changed. Requests
 * with no size, no code, an unknown code or a size out of stock raise alerts, leave the QR area
 * hidden and store no runner.
 */
using System.Linq;
using EllaBex.Models;
using EllaBex.Views;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace EllaBex.Tests
{
    public class KitTests
    {
        // "Eu vou" on Corrida, then the page's check of the kept runner.
        static NewItemPage AbrirKit(NavigationPage corrida)
        {
            corrida.RootPage.ToolbarItems.Single().Activate();
            var kit = Assert.IsType<NewItemPage>(corrida.CurrentPage);
            // The page first checks for a stored runner, so the test waits until it shows either
            // the size selection or the QR area.
            Telefone.Esperar(() => kit.FindByName<Grid>("SelecaoCamiseta").IsVisible || kit.FindByName<Grid>("QRArea").IsVisible);
            return kit;
        }

        /// <summary>
        /// Fills the page's only size picker and code entry and taps Gerar QR Code; a null size
        /// leaves the picker with nothing selected.
        /// </summary>
        static void Pedir(NewItemPage kit, string tamanho, string codigo)
        {
            kit.Descendants().OfType<Picker>().Single().SelectedItem = tamanho;
            kit.Descendants().OfType<Entry>().Single().Text = codigo;
            kit.Descendants().OfType<Button>().Single(b => b.Text == "Gerar QR Code").SendClicked();
        }

        /// <summary>
        /// Waits for the barcode view the page puts into viewcontent, then reads its bit matrix
        /// back to text with ZXing.Net's reader.
        /// </summary>
        static string LerQRCode(NewItemPage kit)
        {
            var vista = kit.FindByName<ContentView>("viewcontent");
            Telefone.Esperar(() => vista.Content != null);
            var matriz = ((ZXingBarcodeImageView)vista.Content).Matrix;
            // One gray byte per module, row by row, with dark modules 0 and light 255; in a matrix
            // 21 modules wide, module 3 of row 2 goes to index 2 * 21 + 3 = 45.
            var pontos = new byte[matriz.Width * matriz.Height];
            for (var y = 0; y < matriz.Height; y++)
                for (var x = 0; x < matriz.Width; x++)
                    pontos[y * matriz.Width + x] = matriz[x, y] ? (byte)0 : (byte)255;
            return new BarcodeReaderGeneric().Decode(new RGBLuminanceSource(pontos, matriz.Width, matriz.Height, RGBLuminanceSource.BitmapFormat.Gray8)).Text;
        }

        [Fact]
        public void KitConfirmaOCorredorGuardaEMostraOQRCodeDaInscricao()
        {
            using (var telefone = new Telefone())
            {
                var corrida = telefone.Aba(1);
                var kit = AbrirKit(corrida);
                Pedir(kit, "Camiseta M", "123.456.789-09");
                // A CPF was typed, yet the QR code reads 1001, because the API matches a runner by
                // registration code or by CPF.
                Assert.Equal("1001", LerQRCode(kit));
                // Telefone answers yes to every alert, so this confirmation lets the reservation
                // go ahead.
                Assert.True(telefone.Alertou("Confirmação! Olá Ana, tem certeza que deseja reservar Camiseta M?"));
                Assert.False(kit.FindByName<Grid>("SelecaoCamiseta").IsVisible);
                Assert.Contains(kit.Descendants().OfType<Label>(), l => l.Text == "Você escolheu a Camiseta M");
                kit.Descendants().OfType<Button>().Single(b => b.Text == "Abrir Mapa").SendClicked();
                Assert.Contains("[Map] Softcasa Indústria de Software: Rua Exemplo 100, Londrina - PR, Brazil", telefone.Saida);

                // Leaving and reopening the page brings back the stored reservation in the QR area
                // instead of the size selection.
                corrida.PopAsync();
                kit = AbrirKit(corrida);
                Assert.True(kit.FindByName<Grid>("QRArea").IsVisible);
                Assert.Equal("1001", LerQRCode(kit));

                kit.Descendants().OfType<Button>().Single(b => b.Text == "Trocar tamanho da camiseta").SendClicked();
                Assert.True(kit.FindByName<Grid>("SelecaoCamiseta").IsVisible);
                Assert.False(kit.FindByName<Grid>("QRArea").IsVisible);
                Assert.Equal("Camiseta M", kit.Descendants().OfType<Picker>().Single().SelectedItem);
                // The code typed with dots and a dash comes back as digits only.
                Assert.Equal("12345678909", kit.Descendants().OfType<Entry>().Single().Text);
            }
        }

        [Fact]
        public void KitAvisaTamanhoOuCodigoFaltandoCodigoDesconhecidoESemEstoque()
        {
            using (var telefone = new Telefone())
            {
                // One page serves all four cases; each Pedir overwrites the size and code of the
                // case before it.
                var kit = AbrirKit(telefone.Aba(1));
                foreach (var (tamanho, codigo, alerta) in new[]
                {
                    (null, "1002", "Confirmação! Olá, informe tamanho da camiseta !"),
                    ("Camiseta P", "", "Confirmação! Olá, informe código da inscrição ou CPF !"),
                    ("Camiseta P", "999.999.999-99", "Confirmação! Olá, não encontramos seu código da inscrição, verifique e tente novamente!"),
                    ("Camiseta GG", "1002", "Sem estoque! Infelizmente não temos mais esse tamanho disponível!"),
                })
                {
                    Pedir(kit, tamanho, codigo);
                    // Each case waits for its own alert, since some of the answers need the API
                    // first.
                    Telefone.Esperar(() => telefone.Alertou(alerta));
                }
                Assert.False(kit.FindByName<Grid>("QRArea").IsVisible);
                // None of the failed requests may leave a runner in the database.
                using (var banco = new DataBaseSeltara<Atleta>()) Assert.Empty(banco.BuscarTodos<Atleta>());
            }
        }
    }
}
