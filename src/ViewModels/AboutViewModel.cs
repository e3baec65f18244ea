/*
 * Backs the about screen: sets its title and exposes one command that opens an external web page
 * and then records an analytics event.
 */
using System;
using System.Windows.Input;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EllaBex.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "Sobre";

            // The event is tracked only after the launcher call has finished.
            OpenWebCommand = new Command(async () =>
            {
                await Launcher.OpenAsync(new Uri("http://www.softcasa.example"));
                Analytics.TrackEvent("Foi pra Softcasa!");
            });
        }

        public ICommand OpenWebCommand { get; }
    }
}
