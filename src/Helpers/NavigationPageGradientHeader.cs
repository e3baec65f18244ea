/*
 * Defines a NavigationPage subclass with two bindable colours, right and left, each with a
 * default. On construction it hides the navigation bar for the root page and sets the bar text to
 * white.
 */
using Xamarin.Forms;

namespace EllaBex.Helpers
{
    public class NavigationPageGradientHeader : NavigationPage
    {
        /// <summary>
        /// Reads and writes go through the bindable property store, so bindings and styles see the
        /// same value.
        /// </summary>
        public Color RightColor
        {
            get
            {
                return (Color)GetValue(RightColorProperty);
            }
            set
            {
                SetValue(RightColorProperty, value);
            }
        }

        public Color LeftColor
        {
            get
            {
                return (Color)GetValue(LeftColorProperty);
            }
            set
            {
                SetValue(LeftColorProperty, value);
            }
        }

        public static readonly BindableProperty RightColorProperty =
            BindableProperty.Create("RightColor",
                                    typeof(Color),
                                    typeof(NavigationPageGradientHeader),
                                        Color.FromHex("#722A84"));

        public static readonly BindableProperty LeftColorProperty =
            BindableProperty.Create("LeftColor",
                                    typeof(Color),
                                    typeof(NavigationPageGradientHeader),
                                    Color.FromHex("#D71920"));
        /// <summary>
        /// The root page goes to the base constructor first, and hiding its bar afterwards affects
        /// only that page.
        /// </summary>
        public NavigationPageGradientHeader(Page root) : base(root)
        {            
            SetHasNavigationBar(root, false);
            BarTextColor = Color.White;
        }
    }
}
