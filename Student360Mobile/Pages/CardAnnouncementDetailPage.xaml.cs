/*
 * Shows announcement HTML in a web view on a modal page. The HTML is wrapped in a minimal
 * document, and a Done toolbar button pops the modal.
 */
using Student360Mobile.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardAnnouncementDetailPage : ContentPage
    {
		public CardAnnouncementDetailPage (string announcementHtml)
		{
			InitializeComponent();

            // The viewport meta tag sizes the page to the device width, so the content is not laid
            // out at desktop width and scaled down.
            webView.Source = new HtmlWebViewSource
            {
                Html = $"<!DOCTYPE HTML><html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\"></head><body>{announcementHtml}</body></html>"
            };
            ToolbarItems.Add(new ToolbarItem("Done", "", () => { Navigation.PopModalAsync(); }));

        }
    }
}
