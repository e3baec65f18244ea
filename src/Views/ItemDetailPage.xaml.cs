/*
 * Shows one item's detail, bound to the given ItemDetailViewModel, and records an analytics event
 * named after the item's text. While the page is on screen, it listens for a "GoToQrCode" message
 * from any ItemDetailViewModel and pushes a NewItemPage. The subscription is removed when the page
 * disappears, so hidden pages do not react.
 */
using EllaBex.Models;
using EllaBex.ViewModels;
using Microsoft.AppCenter.Analytics;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailPage : ContentPage
    {
        ItemDetailViewModel viewModel;

        public ItemDetailPage(ItemDetailViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = this.viewModel = viewModel;
            Analytics.TrackEvent("Feed - " + viewModel.Item.Text);
        }

        public ItemDetailPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<ItemDetailViewModel>(this, "GoToQrCode", async (s) => {
			
                // A message that arrives while the page's IsBusy flag is true is ignored.
                if (IsBusy == true)
                {
                    return;
                }
			
                await Navigation.PushAsync(new NewItemPage());
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<ItemDetailViewModel>(this, "GoToQrCode");
        }
    }
}
