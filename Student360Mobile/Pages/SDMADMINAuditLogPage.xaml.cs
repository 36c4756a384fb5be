/*
 * Shows a form for an admin login audit entry with a name, type, description and optional CRM and
 * Jira numbers, and requires the first three. When they are filled it saves the entry once through
 * the shared service, sends "AdminLogComplete" and closes the modal page; otherwise it lists the
 * missing fields in an alert.
 */
using Student360Mobile.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SDMADMINAuditLogPage : ContentPage
    {
        /// <summary>
        /// Set before the first save is awaited and never cleared, so repeated Save taps after
        /// validation passes do not send duplicate records.
        /// </summary>
        bool SaveCalled = false;
        public SDMADMINAuditLogPage()
        {
            InitializeComponent();
            NextMetarialIcon.Text = char.ConvertFromUtf32(0xE5C8);
        }
        private async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            // Gets each missing field's name on its own tabbed line and stays empty only when all
            // three required fields pass.
            string CheckSlist = "";
            // Null or whitespace-only text counts as missing.
            if ((NameEditor.Text ?? "").Trim() == "")
            {
                CheckSlist = CheckSlist + "\n\tName";
            }
            if (TypePicker.SelectedItem == null)
            {
                CheckSlist = CheckSlist + "\n\tType";
            }
            if ((DescriptionEditor.Text ?? "").Trim() == "")
            {
                CheckSlist = CheckSlist + "\n\tDescription";
            }
            if (CheckSlist == "")
            {


                AuditForLogin SaveAadmin = new AuditForLogin
                {
                    IsAdminLogin = true,
                    Type = TypePicker.SelectedItem.ToString(),
                    AddedBy = NameEditor.Text,
                    CRMNumber = CRMNumberEditor.Text,
                    JiraNumber = JiraNumberEditor.Text,
                    Description = DescriptionEditor.Text
                };

                if (!SaveCalled)
                {
                    SaveCalled = true;
                    await Globals.SisService.SaveIxroliaAccessHistory(SaveAadmin);

                    // Sent only after the save call completes and before the page is popped, so
                    // subscribers learn the entry was saved.
                    MessagingCenter.Send(this, "AdminLogComplete");
                    await Navigation.PopModalAsync();
                }

            }
            else
            {
                await DisplayAlert("Error", "Following Fields are required \n" + CheckSlist, "Ok");
            }

        }
    }
}
