/*
 * Supplies the parameterless constructor for the partial MealServiceCardView content view, which
 * builds its XAML-compiled children through InitializeComponent.
 */
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MealServiceCardView : ContentView
    {
        public MealServiceCardView()
        {
            InitializeComponent();
        }
    }
}
