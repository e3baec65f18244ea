/*
 * Xamarin.Forms page code-behind whose constructor only builds the XAML-defined content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaBex.Views
{
    public partial class QRCode : ContentPage
    {
        public QRCode()
        {
            InitializeComponent();
        }
    }
}
