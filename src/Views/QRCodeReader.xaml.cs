/*
 * Xamarin.Forms page code-behind that builds its XAML-defined content, then calls OpenScanner
 * during construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaBex.Views
{
    public partial class QRCodeReader : ContentPage
    {
        public QRCodeReader()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so XAML-defined elements already exist when it is
            // called.
            OpenScanner();
        }
        private void OpenScanner()
        {
        }

    }
}
