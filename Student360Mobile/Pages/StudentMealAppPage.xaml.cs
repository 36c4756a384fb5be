/*
 * Runs a step-by-step page: the first StepperContent is shown when the page appears, and each Next
 * click moves the step bar forward and replaces the content with that step's StepperContent.
 */
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentMealAppPage: ContentPage
    {
        int StepNumber = 1;
        public StudentMealAppPage()
        {
            InitializeComponent();

            this.RightMetarialIcon.Text = "\uE5CA";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The child-count check stops a reappearing page from adding step 1 a second time.
            if (StepNumber == 1 && this.StepPage.Children.Count == 0)
            {
                this.StepPage.Children.Add(new StepperContent(StepNumber));
            }
        }

        void NextButtonClicked(object sender, EventArgs e)
        {
            // With 3 steps, clicks go 1→2→3 and then do nothing.
            if (StepNumber < this.StepsBar.Steps)
            {
                StepNumber++;
                this.StepsBar.StepSelected = StepNumber;
                this.StepPage.Children.Clear();
                this.StepPage.Children.Add(new StepperContent(StepNumber));
            }
        }
    }
}
