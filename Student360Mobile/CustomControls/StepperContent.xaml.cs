/*
 * Shows, in a XAML-compiled view, a top label naming the step number given to its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepperContent : ContentView
    {
        public StepperContent(int StepNumber)
        {
            InitializeComponent();
            // TopLabel is set only after InitializeComponent has created the XAML-defined
            // controls.
            this.TopLabel.Text = "Called with new content for Step Number " + StepNumber; 
        }
    }
}
