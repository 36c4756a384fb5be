using System;
using Student360Mobile.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertModalPage : Xamarin.Forms.ContentPage
    {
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
            Title = (title ?? "Alert").ToUpper();
            criticalLabel.IsVisible = !string.IsNullOrEmpty(criticalText);
            criticalLabel.Text = criticalLabel.IsVisible ? criticalText : "";
            webView.Source = Utilities.CreateHtmlFromString(message);
        }

        private void CloseButton_Clicked()
        {
            try
            {
                MessagingCenter.Send(this, nameof(AlertModalPage));
                this.Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                ex.Message.DebugTrace();
            }
        }
    }
}
