using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.CustomControls;
using Student360Mobile.ViewModels;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterFamilyAdderss : ContentPage
    {
    }
}
