/*
 * Shows one announcement as an HTML page in a web view and lists its attachments below it. Each
 * time the page appears, OnAppearing builds the HTML from the announcement's description, loads it
 * into the WebView and calls ShowAttachments to rebuild the attachment rows. Each row's button
 * stores its attachment id in ClassId, and ViewButtonClicked reads that id back to load the
 * document and open it.
 */
using System;
using System.Linq;

using Xamarin.Forms;

using Acr.UserDialogs;

using Student360Mobile.Models;

namespace Student360Mobile.Pages {
	public partial class AnnouncementDetailPage : ContentPage
    {
		/// <summary>
		/// Set once by the constructor; OnAppearing and ShowAttachments read it every time the page
		/// appears.
		/// </summary>
		Announcement _announcement;

		public AnnouncementDetailPage (Announcement announcement)
		{
			_announcement = announcement;
			InitializeComponent();
		}

        protected override void OnAppearing()
        {
            string description = _announcement.Description;
            // When the district flag V10 is false, Times New Roman font declarations are swapped
            // for Roboto-Regular, both in the entity-quoted form and in the plain form.
            if (!Globals.DistrictLogin.V10)
            {
                description = description.Replace("font-family: &quot;Times New Roman&quot", "font-family: &quot;Roboto-Regular&quot");
                description = description.Replace("font-family: Times New Roman", "font-family: Roboto-Regular");
            }


            // The viewport meta tag sizes the page to the device width, and the body's default
            // font is Roboto-Regular.
            description = "<!DOCTYPE html><html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\"></head><body style=\"font-family:Roboto-Regular;\">" + description +
                "</body></html>";

            BindingContext = _announcement;

            var source = new HtmlWebViewSource();
            source.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");
            source.Html = description;
            WebView.Source = source;

            ShowAttachments();
            
            base.OnAppearing();
        }

        private void ShowAttachments()
        {
            // Clearing first stops rows from piling up, since this runs on every OnAppearing.
            AttachmentStack.Children.Clear();

            // A null attachment list makes the comparison false, so it counts the same as an empty
            // list.
            bool hasAttachments = _announcement.AnnouncementAttachments?.Count > 0;

            this.AttachmentStack.IsVisible = hasAttachments;


            AttachmentStack.Children.Add(new BoxView
            {
                Style = (Style)Application.Current.Resources["separator"],
                Margin = new Thickness(0, 0, 0, 0)
            });

            if (hasAttachments)
            {


                foreach (var attachment in _announcement.AnnouncementAttachments)
                {
                    // Reset for each attachment: the label and button go in row 0 and the
                    // separator in row 1, spanning both columns.
                    int gridRow = 0;

                    Grid grid = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        }
                    };

                    grid.Children.Add(new Label
                    {
                        Text = attachment.AttachmentDescription,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(10, gridRow),
                        LineBreakMode = LineBreakMode.TailTruncation
                    }, 0, 0);

                    var button = new Button
                    {
                        Text = Resx.AppResources.View,
                        ClassId = attachment.AttachmentId.ToString()
                    };
                    button.Clicked += ViewButtonClicked;
                    grid.Children.Add(button, 1, gridRow);

                    gridRow++;

                    grid.Children.Add(new BoxView
                    {
                        Style = (Style)Application.Current.Resources["separator"],
                        Margin = new Thickness(0, 0, 0, 0)
                    }, 0, gridRow);
                    Grid.SetColumnSpan(grid.Children.Last(), 2);

                    gridRow++;

                    AttachmentStack.Children.Add(grid);
                }

            }
        }


      
        /// <summary>
        /// Shows a loading indicator while the attachment is fetched by id under "Announcements".
        /// If no attachment comes back, nothing is opened.
        /// </summary>
        public async void ViewButtonClicked(object sender, EventArgs e)
        {
            Button button = sender as Button;

            if (button == null) return;

            UserDialogs.Instance.ShowLoading(null);

            Attachment attachment = await Globals.SisService.GetAttachment(button.ClassId, "Announcements");

            UserDialogs.Instance.HideLoading();

            if (attachment != null)
            {
                await Utilities.ShowDocument(attachment.DocumentName, attachment.DocumentBase64, attachment.DocumentMimeType);
            }
        }


     
    }
}
