/*
 * Builds the view for one student's form item; both the student-info update page and the V10 add
 * page use it as the item template of their form list. Build stacks labelled entries, a date
 * picker and lookup pickers. Each is bound by path to an item's value property, which ends in
 * "New", and its colour property, which ends in "BGColor". Every entry and picker is wired to
 * handlers the page passes in, and races and addresses are added as bindable lists. Each page's
 * nested FormDataItemTemplate hands its own handlers to Build.
 */
using System;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    /// The student form item (one OnlineRegistrationStudentDetailDTO) shown by the online-registration student pages.
    static class OnlineRegStudentFormItem
    {
        /// <summary>
        /// Called once per form item by the DataTemplate, so every call returns a new layout.
        /// raceTemplate is the factory for each race row, and sameAsPrimary is forwarded only to
        /// the address rows.
        /// </summary>
        internal static View Build(EventHandler<TextChangedEventArgs> textChanged, EventHandler pickerChanged, Func<object> raceTemplate, EventHandler<ToggledEventArgs> sameAsPrimary)
        {
            var stack = new StackLayout { Padding = new Thickness(10, 5) };
            // A path such as "FirstName" binds the entry to FirstNameNew and its background to
            // FirstNameBGColor. A null keyboard falls back to Keyboard.Default.
            void AddEntry(string title, string path, Keyboard keyboard = null)
            {
                var entry = new Entry { Keyboard = keyboard ?? Keyboard.Default };
                entry.SetBinding(Entry.TextProperty, path + "New");
                entry.SetBinding(VisualElement.BackgroundColorProperty, path + "BGColor");
                entry.TextChanged += textChanged;
                stack.Children.Add(new Label { Text = title });
                stack.Children.Add(entry);
            }
            // The list and item are property paths on the form item, and options are shown by
            // their CodeDescription. Every selection change raises the page's pickerChanged.
            void AddPicker(string title, string list, string item)
            {
                var picker = new Picker { ItemDisplayBinding = new Binding("CodeDescription") };
                picker.SetBinding(Picker.ItemsSourceProperty, list);
                picker.SetBinding(Picker.SelectedItemProperty, item);
                picker.SelectedIndexChanged += pickerChanged;
                stack.Children.Add(new Label { Text = title });
                stack.Children.Add(picker);
            }
            // Fields appear on screen in call order; the " *" marks required fields in the label
            // text only.
            AddEntry(Resx.AppResources.FirstName + " *", "FirstName");
            AddEntry("Middle Name", "MiddleName");
            AddEntry(Resx.AppResources.LastName + " *", "LastName");
            // The date picker uses the same New/BGColor binding pair as the entries but hooks no
            // change handler.
            var birthDate = new DatePicker();
            birthDate.SetBinding(DatePicker.DateProperty, "BirthDateNew");
            birthDate.SetBinding(VisualElement.BackgroundColorProperty, "BirthDateBGColor");
            stack.Children.Add(new Label { Text = "Birth Date" });
            stack.Children.Add(birthDate);
            AddPicker("Gender", "GenderTypeList", "GenderTypeItem");
            AddPicker(Resx.AppResources.Grade, "GradeLevelList", "GradeLevelItem");
            AddPicker("Ethnicity", "EthnicityList", "EthnicityItem");
            AddPicker("Lives With", "LivesWithList", "LivesWithItem");
            AddEntry(Resx.AppResources.CellPhone, "CellPhone", Keyboard.Telephone);
            AddEntry(Resx.AppResources.Email, "Email", Keyboard.Email);
            // Race rows come from the item's StudentRace collection, one row built by raceTemplate
            // for each element.
            var races = new StackLayout { Spacing = 0 };
            races.SetBinding(BindableLayout.ItemsSourceProperty, "StudentRace");
            BindableLayout.SetItemTemplate(races, new DataTemplate(raceTemplate));
            stack.Children.Add(new Label { Text = "Race" });
            stack.Children.Add(races);
            var addresses = new StackLayout { Spacing = 0 };
            addresses.SetBinding(BindableLayout.ItemsSourceProperty, "OnlineRegistrationStudentAddress");
            // The address list is built and bound even when it is not added below. Each address
            // row gets the same textChanged and sameAsPrimary handlers.
            BindableLayout.SetItemTemplate(addresses, new DataTemplate(() => Address(textChanged, sameAsPrimary)));
            // Only V10's load prepares the student addresses (lookups, sequence, the mailing address's flag).
            if (Globals.DistrictLogin.V10)
                stack.Children.Add(addresses);
            return stack;
        }

        /// One student address (OnlineRegistrationStudentAddressDTO): the residence (Sequence 0), or the other address, which may be the same as the residence.
        static View Address(EventHandler<TextChangedEventArgs> textChanged, EventHandler<ToggledEventArgs> sameAsPrimary)
        {
            var title = new Label();
            var same = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = "Same As Primary Residence" } } };
            // The page's handler sets the address's flag; it hears only the user's toggles, not the address being shown.
            var toggle = new Switch();
            // True only while the binding-context handler below sets IsToggled, so that change is
            // not passed to the page.
            var showing = false;
            // Toggles are also ignored while the switch row is hidden, which is the case on the
            // residence row.
            toggle.Toggled += (s, e) => { if (!showing && same.IsVisible) sameAsPrimary(s, e); };
            same.Children.Add(toggle);
            var fields = new StackLayout();
            // The whole set of address fields hides together when the item's HideThisObject is
            // true.
            fields.SetBinding(VisualElement.IsVisibleProperty, "HideThisObject", converter: new Converters.BoolReverseConverter());
            foreach (var (label, path) in new[] { ("House Number", "HouseNumber"), ("Street", "StreetName"), ("Apt/Bldg", "ApartmentNumber"), ("City", "City"), ("Zip", "ZipCode") })
            {
                var entry = new Entry();
                entry.SetBinding(Entry.TextProperty, path + "New");
                entry.SetBinding(VisualElement.BackgroundColorProperty, path + "BGColor");
                entry.TextChanged += textChanged;
                fields.Children.Add(new Label { Text = label });
                fields.Children.Add(entry);
            }
            var view = new StackLayout { Children = { title, same, fields } };
            view.BindingContextChanged += (s, e) =>
            {
                // A context that is not an address gives null; the Sequence test is then false, so
                // the row is treated as a mailing address with the switch off.
                var address = view.BindingContext as Models.OnlineRegistrationStudentAddressDTO;
                // Sequence 0 gives "Student Address" with the switch row hidden; any other value
                // gives "Mailing Address" with the switch shown.
                var residence = address?.Sequence == 0;
                title.Text = residence ? "Student Address" : "Mailing Address";
                same.IsVisible = !residence;
                showing = true;
                toggle.IsToggled = address?.SameAsPrimaryResidence == true;
                showing = false;
            };
            return view;
        }
    }

    public partial class OnlineRegStudentInfoUpdate
    {
        /// <summary>
        /// Gives the DataTemplate a factory bound to the page; the page's InitializeComponent fills
        /// parentValues with the template, list, scroll view, grid and page.
        /// </summary>
        private sealed class FormDataItemTemplate
        {
            internal object[] parentValues;
            internal OnlineRegStudentInfoUpdate root;

            internal object LoadDataTemplate() => OnlineRegStudentFormItem.Build(root.Entry_TextChange, root.Picker_SelectedIndexChanged, root.LoadRaceDataTemplate, root.SameAsPrimaryResidence_Toggled);
        }
    }

    public partial class OnlineRegStudentAddV10
    {
        private sealed class FormDataItemTemplate
        {
            internal object[] parentValues;
            internal OnlineRegStudentAddV10 root;

            /// <summary>
            /// This page supplies race rows through CreateContent of its race template rather than
            /// through a loader method.
            /// </summary>
            internal object LoadDataTemplate() => OnlineRegStudentFormItem.Build(root.Entry_TextChange, root.Picker_SelectedIndexChanged, root.CreateRaceItemTemplate().CreateContent, root.SameAsPrimaryResidence_Toggled);
        }
    }
}
