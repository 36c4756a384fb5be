using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Services;
using Student360Mobile.Extensions;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInOutDetailPage : ContentPage
    {
    }
}
