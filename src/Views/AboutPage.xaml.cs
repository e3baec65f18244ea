/*
 * Code-behind that loads the page's compiled XAML and then binds the page to a new AboutViewModel.
 */
using EllaBex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            BindingContext = new AboutViewModel();
        }
    }
}
