using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MealServiceCardView : ContentView
	{
		public MealServiceCardView ()
		{
			InitializeComponent ();
		}
	}
}
