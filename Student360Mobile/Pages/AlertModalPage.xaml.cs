/*
 * Shows a modal alert with an uppercased title, an optional critical line and a message rendered
 * as HTML in a web view; its Close toolbar item pops the page and sends a message named after the
 * page.
 */
using System;
using Student360Mobile.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertModalPage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// The parameterless form passes empty strings, so the title ends up empty rather than
        /// "Alert".
        /// </summary>
        public AlertModalPage()
        {
            Setup();
        }

        public AlertModalPage(string title = "", string message = "", string criticalText = "")
        {
            Setup(title, message, criticalText);
        }

        private void Setup(string title = "", string message = "", string criticalText = "")
        {
            InitializeComponent();

            ToolbarItems.Add(new ToolbarItem(Resx.AppResources.Close, "", () => { CloseButton_Clicked(); }));
            // Only a null title falls back to "Alert"; for example, "warning" becomes "WARNING".
            Title = (title ?? "Alert").ToUpper();
            // A null or empty criticalText hides the label and clears its text.
            criticalLabel.IsVisible = !string.IsNullOrEmpty(criticalText);
            criticalLabel.Text = criticalLabel.IsVisible ? criticalText : "";
            webView.Source = Utilities.CreateHtmlFromString(message);
        }

        private void CloseButton_Clicked()
        {
            try
            {
                // Off the stack first: the page that listens closes itself with PopModalAsync, which takes the top page.
                this.Navigation.PopModalAsync();
                MessagingCenter.Send(this, nameof(AlertModalPage));
            }
            catch (Exception ex)
            {
                // Errors here are only traced and never reach the toolbar item.
                ex.Message.DebugTrace();
            }
        }
    }
}
