/*
 * Page that builds its own RunningViewModel as binding source and, when its add-item handler
 * fires, pushes a NewItemPage onto this page's navigation stack.
 */
using EllaBex.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace EllaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RunningPage : ContentPage
    {
        RunningViewModel viewModel;

        public RunningPage()
        {
            InitializeComponent();

            // The field and BindingContext share one instance, so code here sees the same state
            // the bindings show.
            BindingContext = viewModel = new RunningViewModel();
        }

        async void AddItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NewItemPage());
        }
    }
}
