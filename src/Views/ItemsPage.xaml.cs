/*
 * Code-behind for the news list: it binds a new ItemsViewModel and pushes an item's detail page on
 * a row selection or on an OpenSpot message.
 */
using EllaBex.Models;
using EllaBex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : ContentPage
    {
        ItemsViewModel viewModel;

        public ItemsPage()
        {
            InitializeComponent();

            BindingContext = viewModel = new ItemsViewModel();

            // The viewModel argument limits this to OpenSpot messages sent by this page's own view
            // model.
            MessagingCenter.Subscribe<ItemsViewModel, Item>(this, "OpenSpot", async (sender, item) =>
            {
                await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(item)));
            }, viewModel);
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Clearing the selection below raises this handler again with null, which stops here.
            if (!(args.SelectedItem is Item item))
                return;

            await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(item)));

            ItemsListView.SelectedItem = null;
        }
    }
}
