/*
 * Parameterless constructor for the behavior details page, which only loads its compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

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
