using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Student360Mobile.Models;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace Student360Mobile.Pages
{
    public partial class FRMAStudentSummaryPage : ContentPage
    {
    }
}
