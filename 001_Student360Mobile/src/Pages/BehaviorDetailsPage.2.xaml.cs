using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.BO;
using Student360Mobile.Extensions;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BehaviorDetailsPage : ContentPage
    {
        public BehaviorDetailsPage()
        {
            InitializeComponent();
        }
    }
}
