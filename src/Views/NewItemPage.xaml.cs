/*
 * Runs a Xamarin.Forms page where an athlete reserves a T-shirt size and is then shown a QR code
 * of their registration code. The page creates its own NewItemViewModel as binding context and
 * hears back from it only through MessagingCenter messages. It subscribes to those messages in
 * OnAppearing and removes them in OnDisappearing. Handlers switch between the size-selection area
 * and the QR area, show alerts, save through the view model and record analytics events.
 * GerarQrCode is the one place that fills the shared barcode view and reveals the QR area.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ZXing.Net.Mobile.Forms;
using EllaBex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace EllaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewItemPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and reused, so later QR codes only change its value.
        /// </summary>
        private ZXingBarcodeImageView barcode;

        public Atleta Atleta { get; set; }

        public ICommand Save { get; }
        /// <summary>
        /// Holds the same instance set as BindingContext, so message handlers can call SalvarAtleta
        /// and SelecionaCorredor on the bound view model.
        /// </summary>
        private ViewModels.NewItemViewModel Vm { get; set; }

        public NewItemPage()
        {
            InitializeComponent();
            BindingContext = Vm = new EllaBex.ViewModels.NewItemViewModel();
            // Both areas start hidden, and the VerificarAtleta message decides which one to show.
            SelecaoCamiseta.IsVisible = false;
            QRArea.IsVisible = false;
            barcode = new ZXingBarcodeImageView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            barcode.BarcodeFormat = ZXing.BarcodeFormat.QR_CODE;
            // The code is drawn at 500 by 500, and PureBarcode leaves the encoded text out of the
            // image.
            barcode.BarcodeOptions.Width = 500;
            barcode.BarcodeOptions.Height = 500;
            barcode.BarcodeOptions.PureBarcode = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            bool confirmacao;
            bool trocarCamiseta;

            // Subscribing on every appearance is balanced by the matching Unsubscribe calls in
            // OnDisappearing, so each message reaches one handler per page.
            MessagingCenter.Subscribe<ViewModels.NewItemViewModel, Atleta>(this, "AtletaConfirmado", async (sender, atleta) =>
            {
                // Only the first space-separated word is used in the greeting, so "Ana Souza" is
                // greeted as "Ana".
                string[] aux = atleta.Name.Split(' '); //Primeiro nome atleta
                confirmacao = await DisplayAlert("Confirmação!", $"Olá {aux[0]}, tem certeza que deseja reservar {atleta.SizeTShirt}?", "Sim", "Não");
                if (confirmacao)
                {
                    // The save is awaited first, so if SalvarAtleta throws, no QR code is
                    // generated or tracked.
                    await Vm.SalvarAtleta(atleta);
                    GerarQrCode(atleta);
                    Analytics.TrackEvent("Gerou QR Code");
                }
            });

            MessagingCenter.Subscribe<ViewModels.NewItemViewModel>(this, "AtletaNãoConfirmado", async (sender) =>
            {
                await DisplayAlert("Confirmação!", $"Olá, não encontramos seu código da inscrição, verifique e tente novamente!", "Ok!");
            });

            MessagingCenter.Subscribe<ViewModels.NewItemViewModel, bool>(this, "FaltaInformacao", async (sender, sizeTshirt) =>
            {
                // The bool payload names the missing field: true asks for the T-shirt size, false
                // for the registration code or CPF.
                string faltaInfo = sizeTshirt ? "tamanho da camiseta" : "código da inscrição ou CPF";
                await DisplayAlert("Confirmação!", $"Olá, informe {faltaInfo} !", "Ok!");
            });

            MessagingCenter.Subscribe<ViewModels.NewItemViewModel, Atleta>(this, "VerificarAtleta", (sender, atleta) =>
            {
                // A null athlete opens size selection, while an athlete with an empty Name leaves
                // both areas unchanged.
                if (atleta != null)
                {
                    if (!string.IsNullOrEmpty(atleta.Name))
                    {
                        GerarQrCode(atleta);
                    }
                }
                else
                {
                    SelecaoCamiseta.IsVisible = true;
                    QRArea.IsVisible = false;
                }
            });

            MessagingCenter.Subscribe<ViewModels.NewItemViewModel>(this, "TrocarCamiseta", async (sender) =>
            {
                trocarCamiseta = await DisplayAlert("Trocar Camiseta!", $"Tem certeza que deseja trocar o tamanho da camiseta?", "Sim", "Não");
                // Answering "Não" keeps the current QR code on screen.
                if (!trocarCamiseta)
                { return; }

                QRArea.IsVisible = false;
                SelecaoCamiseta.IsVisible = true;
                Vm.SelecionaCorredor();
                Analytics.TrackEvent("Trocou tamanho da camiseta!");
            });

            MessagingCenter.Subscribe<ViewModels.NewItemViewModel>(this, "SemEstoque", async (sender) =>
            {
                await DisplayAlert("Sem estoque!", $"Infelizmente não temos mais esse tamanho disponível!", "Ok!");
            }); 
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The message names and type arguments must match the Subscribe calls exactly, or the
            // handler stays registered.
            MessagingCenter.Unsubscribe<ViewModels.NewItemViewModel, Atleta>(this, "AtletaConfirmado");
            MessagingCenter.Unsubscribe<ViewModels.NewItemViewModel>(this, "AtletaNãoConfirmado");
            MessagingCenter.Unsubscribe<ViewModels.NewItemViewModel, bool>(this, "FaltaInformacao");
            MessagingCenter.Unsubscribe<ViewModels.NewItemViewModel, Atleta>(this, "VerificarAtleta");
            MessagingCenter.Unsubscribe<ViewModels.NewItemViewModel>(this, "TrocarCamiseta");
            MessagingCenter.Unsubscribe<ViewModels.NewItemViewModel>(this, "SemEstoque");
        }

        private void GerarQrCode(Atleta atleta)
        {
            // The catch does not rethrow, so IsBusy is always reset and a failure is logged and
            // sent to App Center tagged with an Action property.
            IsBusy = true;
            SelecaoCamiseta.IsVisible = false;
            QRArea.IsVisible = true;
            try
            {
                barcode.BarcodeValue = atleta.RegistrationCode;
                // The barcode is placed into viewcontent only if setting its value succeeded.
                viewcontent.Content = barcode;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Action", "(RE)Generate QR Code" } });
            }

            IsBusy = false;
        }
    }
}
