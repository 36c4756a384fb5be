/*
 * Shows announcements that are new or flagged for daily display, grouped for a list, with a Done
 * toolbar item that closes the modal page. While the page is visible it shows an alert for each
 * "NOTC" message from VelneVoService. Tapping an item opens its detail page.
 */
using System;
using System.Linq;
using Student360Mobile.GroupedCollections;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class NewAnnouncementsPage : ContentPage
  {
    public NewAnnouncementsPage ()
    {
      InitializeComponent ();

      ToolbarItems.Add (new ToolbarItem ("Done", "", () =>
        {
          Navigation.PopModalAsync ();
        }));
    }

    protected override void OnAppearing ()
    {
      base.OnAppearing ();

      // Subscribing here and unsubscribing in OnDisappearing limits the alert to while this page
      // is shown.
      MessagingCenter.Subscribe<VelneVoService> (this, "NOTC", (sender) =>
      {
        DisplayAlert (AppResources.NOTC, AppResources.NOTCMessage, "OK");
      });

      Globals.ShowNewAnnouncements = false;

      // Grab the announcements
      var announcementDst = Globals.NewAnnouncements.Where (o => o.IsNewAnnouncement || o.ShowDaily).ToList ();

      // Grab a list of the announcements
      AnnouncementsListView.ItemsSource = GroupCollections.GroupAnnouncements (announcementDst);
    }

    protected override void OnDisappearing ()
    {
      base.OnDisappearing ();
      MessagingCenter.Unsubscribe<VelneVoService> (this, "NOTC");
    }

    async void OnAnnouncementTapped ( object sender, SelectedItemChangedEventArgs e )
    {
      var model = e.SelectedItem as Announcement;
      if ( model != null )
      {
        var list = sender as ListView;
        // Clearing the selection lets the same item be tapped again. It re-enters this handler
        // with a null item, which the check above ignores.
        list.SelectedItem = null;

        await Navigation.PushAsync (new AnnouncementDetailPage (model));
      }
    }
  }
}
