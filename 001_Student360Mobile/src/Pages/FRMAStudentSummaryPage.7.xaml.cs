using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Student360Mobile.Models;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FRMAStudentSummaryPage : ContentPage
    {
    }
}
