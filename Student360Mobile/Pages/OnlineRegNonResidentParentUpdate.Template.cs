/*
 * Builds in code the layout shown for one bound family. Two underlined parent-name labels, bound
 * to Parent1Name and Parent2Name, each pass their parent number "1" or "2" as the tap parameter.
 * Below them come a caption and an Entry for each of six fields, and every Entry reports edits
 * through Entry_TextChange.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegNonResidentParentUpdate
    {
        // One non-resident family (OnlineRegistrationNonResidentParentDetailDTO): its two parents open the detail page, its address is edited here.
        private object LoadFormDataTemplate()
        {
            var stack = new StackLayout { Padding = new Thickness(10, 5) };
            foreach (var parent in new[] { "1", "2" })
            {
                var name = new Label { TextDecorations = TextDecorations.Underline };
                name.SetBinding(Label.TextProperty, "Parent" + parent + "Name");
                var tap = new TapGestureRecognizer { CommandParameter = parent };
                tap.Tapped += TapGestureRecognizer_Tapped;
                name.GestureRecognizers.Add(tap);
                stack.Children.Add(name);
            }
            foreach (var field in new[] { "AddressLine1", "City", "State", "Zip", "HomePhone1", "HomePhone2" })
            {
                var entry = new Entry();
                // Each Entry binds to the field name plus "New", for example City to CityNew.
                // Typing therefore changes the pending value, not the original one.
                entry.SetBinding(Entry.TextProperty, field + "New");
                entry.TextChanged += Entry_TextChange;
                stack.Children.Add(new Label { Text = field });
                stack.Children.Add(entry);
            }
            return stack;
        }
    }
}
