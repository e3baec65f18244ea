/*
 * Handles athlete check-in: on creation it loads any stored athlete after a one-second delay, and
 * the confirm command sends the registration code and T-shirt size to the service, reporting the
 * outcome through MessagingCenter messages that the view reacts to. SalvarAtleta stores a
 * confirmed athlete, and SelecionaCorredor refills the form from storage. The code and size
 * setters refresh the confirm command's CanExecute, so that command must exist before either
 * property is set.
 */
using EllaBex.Models;
using EllaBex.Services;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EllaBex.ViewModels
{
    public class NewItemViewModel : BaseViewModel
    {
        readonly List<string> _tamanhosCamisetas = new List<string> { "Camiseta P", "Camiseta M", "Camiseta G", "Camiseta GG", "Baby Look P", "Baby Look M", "Baby Look G" };

        /// <summary>
        /// This isBusy field and the IsBusy property below hide the base ones; the setter notifies
        /// on every assignment, even when the value is unchanged.
        /// </summary>
        bool isBusy = false;
        public Servicos Servicos = new Servicos();

        public NewItemViewModel()
        {
            Atleta = new Atleta();
            // VerificarAtleta runs without being awaited; its first await yields, so the commands
            // below are assigned before it continues.
            VerificarAtleta();

            ConfirmarAtleta = new Command(ConfirmarPresenca);
            TrocarCamiseta = new Command(ChangeTShirt);
            AbrirMapa = new Command(GoToMap);
        }
        public Atleta Atleta { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        public string registrationCode;
        public string RegistrationCode
        {
            get { return registrationCode; }
            set
            {
                SetProperty(ref registrationCode, value);

                ((Command)ConfirmarAtleta).ChangeCanExecute();
            }
        }

        public List<string> TamanhosCamisetas 
        { 
            get 
            {
                return _tamanhosCamisetas;
            }
        }

        public string tamanhoCamisetaSelected;
        public string TamanhoCamisetaSelected 
        {
            get
            {
                return tamanhoCamisetaSelected;
            }
            set
            {
                SetProperty(ref tamanhoCamisetaSelected, value);
                ((Command)ConfirmarAtleta).ChangeCanExecute();
            }
        }

        public string infosCamiseta;
        public string InfosCamiseta 
        {
            get
            {
                return infosCamiseta;
            }
            set
            {
                SetProperty(ref infosCamiseta, value);
            }
        }


        public ICommand ConfirmarAtleta { get; }


        public ICommand TrocarCamiseta { get; }

        public ICommand AbrirMapa { get; }

        /// <summary>
        /// After the delay, Atleta becomes the first stored athlete or null, and the
        /// VerificarAtleta message goes out either way; any error is sent to Crashes instead of
        /// being thrown.
        /// </summary>
        private async void VerificarAtleta()
        {
            IsBusy = true;

            await Task.Delay(1000);
            try
            {
                using (var connection = new DataBaseSeltara<Atleta>())
                {
                    Atleta = connection.BuscarTodos<Atleta>().FirstOrDefault();
                }

                if (Atleta != null)
                {
                    InfosCamiseta = "Você escolheu a " + Atleta.SizeTShirt;
                }

                MessagingCenter.Send(this, "VerificarAtleta", Atleta);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "ACtion", $"Trying to get Atleta" },
                    { "Where", "'VerificarAtleta' in NewItemViewModel"}
                });
            }

            IsBusy = false;
        }

        /// <summary>
        /// Calls ExcluirTodos before Novo so the given athlete replaces what was stored, then
        /// updates the shirt text; nothing is awaited, so it completes synchronously.
        /// </summary>
        public async Task SalvarAtleta(Atleta atleta)
        {
            using (var connection = new DataBaseSeltara<Atleta>())
            {
                connection.ExcluirTodos();
                connection.Novo(atleta);
                InfosCamiseta = "Você escolheu a " + atleta.SizeTShirt;
            }
        }

        private async void ConfirmarPresenca()
        {
            if (string.IsNullOrEmpty(TamanhoCamisetaSelected) || string.IsNullOrEmpty(RegistrationCode))
            {
                // The message payload is true when the shirt size is missing and false when only
                // the registration code is missing.
                MessagingCenter.Send(this, "FaltaInformacao", string.IsNullOrEmpty(TamanhoCamisetaSelected));
            }
            else
            {
                //verificar se o corredor existe - API
                IsBusy = true;

                await Task.Delay(1000);

                try
                {
                    // Dots and dashes are stripped from the code, so 123.456.789-00 becomes
                    // 12345678900.
                    Atleta = new Atleta
                    {
                        RegistrationCode = RegistrationCode.Replace(".", "").Replace("-", ""),
                        SizeTShirt = TamanhoCamisetaSelected
                    };

                    var atletaResult = await Servicos.ConfirmarPresenca(Atleta);

                    // A null reply means not confirmed and clears the code, the text 204 means out
                    // of stock, and anything else is read as JSON for the confirmed athlete.
                    if (atletaResult != null && atletaResult != "204")
                    {
                        Atleta infos = JsonConvert.DeserializeObject<Atleta>(atletaResult);

                        MessagingCenter.Send(this, "AtletaConfirmado", infos);
                    }
                    else if(atletaResult == "204")
                    {
                        MessagingCenter.Send(this, "SemEstoque");
                    }
                    else
                    {
                        MessagingCenter.Send(this, "AtletaNãoConfirmado");
                        RegistrationCode = "";
                    }

                }
                catch (Exception e)
                {
                    // Exceptions are only logged, and the finally block clears IsBusy on every
                    // path.
                    Log.Warning("ERRO", e.Message);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        private void ChangeTShirt()
        {
            MessagingCenter.Send(this, "TrocarCamiseta");
        }

        public void SelecionaCorredor()
        {
            using (var connection = new DataBaseSeltara<Atleta>())
            {
                var corredor = connection.BuscarTodos<Atleta>().FirstOrDefault();

                RegistrationCode = corredor.cpf;
                TamanhoCamisetaSelected = corredor.SizeTShirt;

                // The setters already notify when values change; these calls also notify when they
                // don't.
                OnPropertyChanged("RegistrationCode");
                OnPropertyChanged("TamanhoCamisetaSelected");
            }

        }

        private async void GoToMap()
        {
            // Opens the platform map app at a fixed placemark with a fixed label.
            var placemark = new Placemark
            {
                CountryName = "Brazil",
                AdminArea = "PR",
                Locality = "Londrina",
                Thoroughfare = "Rua Exemplo 100"
            };
            var options = new MapLaunchOptions { Name = "Softcasa Indústria de Software" };

            await Map.OpenAsync(placemark, options);

        }
    }
}
