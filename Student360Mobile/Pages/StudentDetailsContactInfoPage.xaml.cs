/*
 * Shows one parent contact of the selected student and lets the user call, email or map it. The
 * constructor first edits the passed contact and then binds it as the page's data. After that, it
 * sets which fields are visible and how they are styled, based on the district's V10 flag and the
 * user's UserType. OnAppearing hides the emergency phone rows on V10 when the contact is not an
 * emergency contact. The tap handlers pass the tapped label's text to Utilities, but only for
 * UserType 1.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StudentDetailsContactInfoPage : ContentPage
	{
		/// <summary>
		/// The same object that is passed in and bound, kept so OnAppearing can read it later.
		/// </summary>
		private StudentDetailsParentContact Contact;

		public StudentDetailsContactInfoPage(StudentDetailsParentContact contact)
		{
			InitializeComponent();
			Contact = contact;

            // These replacements change the caller's own object, so "1 Main St<br />Town" becomes
            // two lines for everyone holding this contact.
            if (!string.IsNullOrEmpty(contact.MailingAddress))
            {
                contact.MailingAddress = contact.MailingAddress.Replace("<br />", "\n");
            }
            if (!string.IsNullOrEmpty(contact.PrimaryAddress))
            {
                contact.PrimaryAddress = contact.PrimaryAddress.Replace("<br />", "\n");
            }

            // Outside V10, a "No" primary-parent value is shown blank, while any other value is
            // kept.
            if (!Globals.DistrictLogin.V10)
            {
                if (!string.IsNullOrEmpty(Contact.PrimaryParent))
                {
                    if (Contact.PrimaryParent == "No" && !Globals.DistrictLogin.V10)
                    {
                        Contact.PrimaryParent = "";
                    }
                }
            }

			// Bound after the edits above so that bindings read the adjusted text.
			BindingContext = contact;

            // Hidden by default and shown below only when V10 is on, UserType is 1 and
            // PrimaryParent is "Yes".
            StarMetarialIcon.IsVisible = false;

            V10EmergencyContactLabel.IsVisible = Globals.DistrictLogin.V10;
            V10EmergencyContactData.IsVisible = Globals.DistrictLogin.V10;
            V10EmergencyCallSeqLabel.IsVisible = Globals.DistrictLogin.V10;
            V10EmergencyCallSeqData.IsVisible = Globals.DistrictLogin.V10;

            if (Globals.DistrictLogin.V10 && Globals.User.UserType == 1)
            {
                if (contact.Restricted == "Yes")
                {
                    ContactName.TextColor = Color.Red;
                    // Appends to the label's current text, which it has after BindingContext is
                    // set above.
                    ContactName.Text = ContactName.Text + "  R";
                    ContactName.FontAttributes = FontAttributes.Bold;

                    RestrictedData.FontAttributes = FontAttributes.Bold;
                    RestrictedData.TextColor = Color.Red;

                    RestrictedLabel.FontAttributes = FontAttributes.Bold;
                    RestrictedLabel.TextColor = Color.Red;

                }
                if (contact.CanPickUp == "No")
                {
                    PickUpLabel.FontAttributes = FontAttributes.Bold;
                    PickUpLabel.TextColor = Color.Red;

                    PickUpData.FontAttributes = FontAttributes.Bold;
                    PickUpData.TextColor = Color.Red;
                }

                if (contact.PrimaryParent == "Yes")
                {
                    StarMetarialIcon.Text = "\uE838";
                    StarMetarialIcon.IsVisible = true;
                }
            }

            // Visible only on V10 when the permission list has at least one entry with that name;
            // a null list makes the comparison false.
            StudentCommLogLink.IsVisible = (Globals.DistrictLogin.V10 == false ? false : (Globals.UserPermissionList?.Where(o => o.PermissionName == "Add Edit My Communication Log").Count() > 0));

			PageGrid.Children.Add(Utilities.SmallHeader(), 0, 0);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// This runs each time the page appears, and it only hides rows, never shows them
			// again.
			if (Globals.DistrictLogin.V10 == true)
			{
				if (Contact.EmergencyContact == "No")
				{
                    EmergencyPhone.IsVisible = false;
                    EmergencyPhoneLabel.IsVisible = false;
                    V10EmergencyCallSeqData.IsVisible = false;
                    V10EmergencyCallSeqLabel.IsVisible = false;
				}
            }
		}

        private void OnStudentCommLogClicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new CommunicationLogDetail(Globals.SelectedStudent, CommunicationLogDetail.RedirectFrom.StuDetail, null));
        }

        private void OnPhoneLinkTapped(object sender, EventArgs e)
		{
			// Taps from users whose UserType is not 1 do nothing.
			if (Globals.User.UserType == 1)
			{
				var phone = (sender as Label)?.Text;
				Utilities.MakeCall(phone);
			}
		}

		private async void OnEmailLinkTapped(object sender, EventArgs e)
		{
            if (Globals.User.UserType == 1)
            {
                var email = (sender as Label)?.Text;
                // The subject is the selected student's display name and the body is empty.
                await Utilities.SendEmail(email, Globals.SelectedStudent.DisplayName, "");
            }
		}

		private async void OnAddressLinkTapped(object sender, EventArgs e)
		{
            if (Globals.User.UserType == 1)
            {
                var address = (sender as Label)?.Text;
                await Utilities.OpenMap(address);
            }
		}
	}
}
