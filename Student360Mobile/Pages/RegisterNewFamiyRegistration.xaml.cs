/*
 * Shows a page whose content is built in code: a single label centred in a stack layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class RegisterNewFamiyRegistration : ContentPage
    {
        public RegisterNewFamiyRegistration()
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            Content = new StackLayout
            {
                Children = {
                    new Label { Text = "Welcome to Xamarin.Forms!"  ,  HorizontalOptions = LayoutOptions.CenterAndExpand , VerticalOptions = LayoutOptions.CenterAndExpand }
                }
            };
        }
    }
}
