/*
 * Shows a web page in the navegador WebView, starting at a fixed menu address, and lets the user
 * load another page by scanning a QR code. The loading indicator is shown when the WebView starts
 * navigating and hidden when navigation finishes.
 */
using EllaBex.ViewModels;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaBex.Views
{
    public partial class FoodPage : ContentPage
    {
		public FoodPage()
		{
			InitializeComponent();
			BindingContext = this;
            navegador.Source = "https://menu.example";
		}

		async void QRCode_Click(object sender, System.EventArgs e)
		{
			var ScannerPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage();
			ScannerPage.OnScanResult += (result) =>
			{
				ScannerPage.IsScanning = false;
				// Popping the scanner and changing the WebView source touch the UI, so they run on
				// the main thread.
				Device.BeginInvokeOnMainThread(() =>
				{
					Navigation.PopAsync();
					// Only absolute http or https scan text is loaded; any other text just closes
					// the scanner and keeps the current page.
					if (Uri.TryCreate(result.Text, UriKind.Absolute, out var address)
						&& (address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps))
					{
						navegador.Source = result.Text;
					}
				});
			};

			await Navigation.PushAsync(ScannerPage);
		}

		private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
		{
			loading.IsVisible = true;
			loading.IsRunning = true;
		}

		private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
		{
			loading.IsVisible = false;
			loading.IsRunning = false;
		}
	}
}
