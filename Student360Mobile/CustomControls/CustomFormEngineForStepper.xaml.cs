/*
 * Opens a page whose top label reports the chosen step; for example, step 3 shows "Step Selected =
 * 3".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomFormEngineForStepper : ContentPage
    {
        public CustomFormEngineForStepper(int StepNumber)
        {
            InitializeComponent();
            TopLabel.Text = "Step Selected = " + StepNumber.ToString();
        }
    }
}
