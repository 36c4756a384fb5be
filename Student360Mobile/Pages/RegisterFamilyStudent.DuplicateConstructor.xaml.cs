/*
 * Gives the RegisterFamilyStudent page a parameterless constructor that builds its layout from the
 * page's XAML.
 */
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterFamilyStudent : ContentPage
    {
        public RegisterFamilyStudent()
        {
            // Builds the XAML-declared controls, so it must run before any code uses named
            // elements.
            InitializeComponent();
        }
    }
}
