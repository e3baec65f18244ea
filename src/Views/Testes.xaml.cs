/*
 * Code-behind for a ContentView that only loads its XAML layout in the constructor.
 */
using Xamarin.Forms;

namespace EllaBex.Views
{
    public partial class Testes : ContentView
    {
        public Testes()
        {
            InitializeComponent();
        }
    }
}
