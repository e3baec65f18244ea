// Does what a phone's Xamarin.Forms platform does for EllaBex: creates App, shows its MainPage and
// prints what it shows: the tab titles, then, once the news feed has loaded, the spotlight and the
// news list.
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using FFImageLoading.Forms;
using Xamarin.Forms;

var app = new EllaBex.App();
var main = (TabbedPage)app.MainPage;
main.SendAppearing();
Console.WriteLine(string.Join(" | ", main.Children.Select(p => p.Title)));

var noticias = ((NavigationPage)main.Children[0]).RootPage;
var viewModel = (EllaBex.ViewModels.ItemsViewModel)noticias.BindingContext;
var carregado = new ManualResetEventSlim();
((INotifyPropertyChanged)viewModel).PropertyChanged += (s, e) => { if (e.PropertyName == "IsBusy" && !viewModel.IsBusy) carregado.Set(); };
if (viewModel.Spotlight.Description == null) carregado.Wait(TimeSpan.FromSeconds(6));

Console.WriteLine();
Console.WriteLine($"== {noticias.Title}");
Mostrar(noticias);

static void Mostrar(Element element)
{
    if (element is VisualElement visual && !visual.IsVisible) return;
    switch (element)
    {
        case Label label:
            Console.WriteLine(label.Text ?? label.FormattedText?.ToString());
            return;
        case CachedImage imagem:
            if (imagem.Source != null) Console.WriteLine($"[imagem {imagem.Source}]");
            return;
        case ListView lista:
            foreach (var celula in lista.Cells())
                Console.WriteLine("- " + string.Join(" | ", celula.Descendants().OfType<Label>().Select(l => l.Text)));
            return;
    }
    foreach (var filho in element.LogicalChildren.Where(f => f != null)) Mostrar(filho);
}
