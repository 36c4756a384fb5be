/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML and which adds no
 * logic of its own.
 */
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Student360Mobile.Converters;
using Student360Mobile.CustomControls;


namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentMenuPage : ContentPage
    {
        public StudentMenuPage()
        {
            // Builds the XAML-defined controls; any code that uses named elements must come after
            // this call.
            InitializeComponent();
        }
    }
}
