/*
 * Sets a new MainPage as the root page when the app is constructed.
 */
using EllaBex.Views;
using Xamarin.Forms;

namespace EllaBex
{
    public class App : Application
    {
        public App()
        {
            MainPage = new MainPage();
        }
    }
}
