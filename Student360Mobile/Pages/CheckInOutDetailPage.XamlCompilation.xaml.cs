using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Services;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInOutDetailPage : ContentPage
    {
    }
}
