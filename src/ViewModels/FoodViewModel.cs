/*
 * An empty view model that adds nothing to BaseViewModel.
 */
using Xamarin.Forms;

namespace EllaBex.ViewModels
{
    public class FoodViewModel : BaseViewModel
    {
        public FoodViewModel()
        {
        }
    }
}
