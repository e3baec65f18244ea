/*
 * Tests two things on the race side with the API off. First, that each listed page, once built,
 * has every element field its XAML names filled in. Second, that the arrow image buttons on the
 * Corrida tab move the sponsor and supporter logos in both directions.
 */
using System.Linq;
using System.Reflection;
using EllaBex.Views;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xunit;

namespace EllaBex.Tests
{
    public class CorridaTests
    {
        [Fact]
        public void PaginasCarregamSeuXamlComOsCamposNomeados()
        {
            using (new Telefone(comApi: false))
            {
                foreach (var pagina in new Element[] { new RunningPage(), new NewItemPage(), new ItemDetailPage(), new FoodPage(), new QRCode(), new QRCodeReader(), new Testes() })
                {
                    // Fields for x:Name elements are private instance fields declared on the page
                    // type, so one still null means InitializeComponent did not set it.
                    var campos = pagina.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(c => typeof(Element).IsAssignableFrom(c.FieldType));
                    Assert.All(campos, c => Assert.NotNull(c.GetValue(pagina)));
                }
            }
        }

        [Fact]
        public void SetasPassamPorPatrocinadoresEApoiadoresNosDoisSentidos()
        {
            using (var telefone = new Telefone(comApi: false))
            {
                var corrida = telefone.Aba(1).RootPage;
                // The first two images are skipped; the next two are the sponsor logo and the
                // supporter logo, in that order.
                var logos = corrida.Descendants().OfType<CachedImage>().Skip(2).ToArray();
                var setas = corrida.Descendants().OfType<ImageButton>().ToArray();
                Assert.Equal(new[] { "patrocinador_ls.png", "apoiadores_fel.png" }, logos.Select(l => l.Source));

                // The first two arrows change the sponsor logo and the last two change the
                // supporter logo, as the asserts that follow check.
                setas[0].SendClicked();
                Assert.Equal("patrocinador_uniao.png", logos[0].Source);
                setas[1].SendClicked();
                setas[1].SendClicked();
                Assert.Equal("patrocinador_r80.png", logos[0].Source);

                setas[3].SendClicked();
                Assert.Equal("apoiadores_sanepar.png", logos[1].Source);
                setas[3].SendClicked();
                Assert.Equal("apoiadores_fel.png", logos[1].Source);
                setas[2].SendClicked();
                Assert.Equal("apoiadores_sanepar.png", logos[1].Source);
            }
        }
    }
}
