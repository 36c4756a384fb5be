/*
 * Builds the view for one emergency contact: a relationship picker, a labelled row for each
 * contact field, and a bound list of the contact's students drawn by
 * StudentRows.StudentRowTemplate. The picker and the entries report edits through the page's
 * Picker_SelectedIndexChanged and Entry_TextChange handlers.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegEmergencyContactUpdate
    {
        // One emergency contact (OnlineRegistrationEmergencyContactDetailDTO): its own fields, then its students (StudentRows.StudentRowTemplate).
        private object LoadDataTemplate()
        {
            var stack = new StackLayout { Padding = new Thickness(10, 5) };
            var relationship = new Picker { Title = "", ItemDisplayBinding = new Binding("CodeDescription") };
            relationship.SetBinding(Picker.ItemsSourceProperty, "RelationshipList");
            relationship.SetBinding(Picker.SelectedItemProperty, "RelationshipItem");
            relationship.SetBinding(BackgroundColorProperty, "RelationshipNewBGColor");
            relationship.SelectedIndexChanged += Picker_SelectedIndexChanged;
            // Field, required, and the Emergency Contact field that shows it (null: always shown; the phones as IsValidData checks them).
            foreach (var (field, required, show) in new (string, bool, string)[] { ("FirstName", true, null), ("MiddleName", false, null), ("LastName", true, null), ("Relationship", true, null),
                ("CallingOrder", false, null), ("HomePhone", false, "Home Phone"), ("CellPhone", false, "Cell Phone"), ("WorkPhone", false, "Work Phone"), ("WorkPhoneExt", false, "Work Phone"),
                ("Address", false, "Address"), ("City", false, "Address"), ("State", false, "Address"), ("ZipCode", false, "Address"), ("Comment", false, "Comment") })
            {
                // The Relationship row reuses the single picker built above. Every other field
                // gets an Entry bound to the field name plus "New", e.g. City binds CityNew and
                // CityNewBGColor.
                View input = relationship;
                if (field != "Relationship")
                {
                    // The CallingOrder entry is created disabled, so it only displays the bound
                    // value.
                    var entry = new Entry { IsEnabled = field != "CallingOrder" };
                    entry.SetBinding(Entry.TextProperty, field + "New");
                    // WorkPhoneExt is the one field whose color property has no "New" part,
                    // matching the WorkPhoneExtBGColor that DisableButtons sets.
                    entry.SetBinding(BackgroundColorProperty, field == "WorkPhoneExt" ? "WorkPhoneExtBGColor" : field + "NewBGColor");
                    entry.TextChanged += Entry_TextChange;
                    input = entry;
                }
                var row = new StackLayout { Children = { new Label { Text = Translate(field) + (required ? " *" : ""), Style = (Style)StaticResource("minorLabel") }, input } };
                // Rows with a show key bind visibility to the whole contact through the HideShow
                // converter. For example, City, State and ZipCode all pass "Emergency
                // Contact|Address", so they appear or hide together.
                if (show != null)
                    row.SetBinding(IsVisibleProperty, new Binding(".", converter: (IValueConverter)Resources["HideShow"], converterParameter: "Emergency Contact|" + show));
                stack.Children.Add(row);
            }
            var students = new StackLayout();
            students.SetBinding(BindableLayout.ItemsSourceProperty, "AssociatedStudents");
            // Each student row template gets this page as its root.
            BindableLayout.SetItemTemplate(students, new DataTemplate(new StudentRows.StudentRowTemplate { root = this }.LoadDataTemplate));
            stack.Children.Add(students);
            return stack;
        }
    }
}
