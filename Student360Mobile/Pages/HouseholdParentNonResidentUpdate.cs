/*
 * Builds a code-only form for the family's non-resident parents and their address details, loaded
 * for Globals.FamilyIdUHD each time the page appears. OnAppearing clears and refills FormStack,
 * giving each detail an address block and each of its parents an indented block. Every entry is
 * bound to a ...New property of its block's object. Save sends the whole loaded object back and
 * closes the page on success; Reset deletes the family's pending update and reloads the form.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    /// Household data update: the family's non-resident parents, edited in their ...New values.
    public class HouseholdParentNonResidentUpdate : ContentPage
    {
        ParentPortalDataUpdateNonResidentParentsDTO pageData;
        /// <summary>
        /// Holds all address and parent blocks inside the scroll view and is cleared before each
        /// rebuild so blocks are not duplicated.
        /// </summary>
        readonly StackLayout FormStack = new StackLayout { Padding = new Thickness(10) };

        public HouseholdParentNonResidentUpdate()
        {
            Title = "Non-Resident Parents";
            var toolbar = new StackLayout { Orientation = StackOrientation.Horizontal };
            toolbar.Children.Add(MakeButton("Back", async (s, e) => await Navigation.PopModalAsync()));
            toolbar.Children.Add(MakeButton(AppResources.Save, SaveClicked));
            toolbar.Children.Add(MakeButton(AppResources.Reset, ResetClicked));
            Content = new StackLayout { Children = { toolbar, new ScrollView { Content = FormStack } } };
        }

        static Button MakeButton(string text, EventHandler clicked)
        {
            var button = new Button { Text = text };
            button.Clicked += clicked;
            return button;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            UserDialogs.Instance.ShowLoading();
            // pageData is replaced on each appearance, so edits not yet saved are lost when the
            // page reappears.
            pageData = await Globals.SisService.GetParentPortalDataUpdateNonResidentParents(Globals.FamilyIdUHD);
            UserDialogs.Instance.HideLoading();
            FormStack.Children.Clear();
            // A null detail list or parent list is treated as empty.
            foreach (var detail in pageData.ParentPortalDataUpdateNonResidentParentDetail ?? Enumerable.Empty<ParentPortalDataUpdateNonResidentParentDetailDTO>())
            {
                var address = new StackLayout { BindingContext = detail };
                AddEntry(address, AppResources.Address, "AddressLine1New");
                AddEntry(address, AppResources.City, "CityNew");
                AddEntry(address, AppResources.State, "StateNew");
                AddEntry(address, "Zip", "ZipNew");
                AddEntry(address, "Home Phone", "HomePhone1New");
                FormStack.Children.Add(address);
                foreach (var parent in detail.ParentPortalDataUpdateNonResidentParentList ?? Enumerable.Empty<ParentPortalDataUpdateNonResidentParentListDTO>())
                {
                    // The left margin of 10 indents each parent under its address block.
                    var parentStack = new StackLayout { BindingContext = parent, Margin = new Thickness(10, 5, 0, 5) };
                    AddEntry(parentStack, AppResources.FirstName, "FirstNameNew");
                    AddEntry(parentStack, AppResources.LastName, "LastNameNew");
                    AddEntry(parentStack, AppResources.CellPhone, "CellPhoneNew");
                    AddEntry(parentStack, AppResources.WorkPhone, "WorkPhoneNew");
                    AddEntry(parentStack, AppResources.EmailAddress, "EmailAddressNew");
                    FormStack.Children.Add(parentStack);
                }
            }
        }

        static void AddEntry(StackLayout stack, string title, string path)
        {
            var entry = new Entry();
            // The path resolves against the BindingContext the stack passes down, and Entry.Text
            // binds two-way by default, so typing writes straight into the loaded object.
            entry.SetBinding(Entry.TextProperty, path);
            stack.Children.Add(new Label { Text = title });
            stack.Children.Add(entry);
        }

        async void SaveClicked(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading();
            bool saved = await Globals.SisService.SaveParentPortalDataUpdateNonResidentParentData(pageData);
            UserDialogs.Instance.HideLoading();
            if (saved)
                await Navigation.PopModalAsync();
            else
                await DisplayAlert(AppResources.Error, AppResources.Error, "OK");
        }

        async void ResetClicked(object sender, EventArgs e)
        {
            // Confirming with OK removes the family's pending update data, then calls OnAppearing
            // directly to fetch the data and rebuild the form.
            if (await DisplayAlert(AppResources.Warning, AppResources.ORWarningMessage, "OK", AppResources.Cancel))
            {
                await Globals.SisService.DeleteParentPortalDataUpdateNonResidentParentData(Globals.FamilyIdUHD);
                OnAppearing();
            }
        }
    }
}
