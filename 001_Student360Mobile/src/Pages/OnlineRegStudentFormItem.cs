using System;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    /// The student form item (one OnlineRegistrationStudentDetailDTO) shown by the online-registration student pages.
    static class OnlineRegStudentFormItem
    {
        internal static View Build(EventHandler<TextChangedEventArgs> textChanged, EventHandler pickerChanged, Func<object> raceTemplate)
        {
            var stack = new StackLayout { Padding = new Thickness(10, 5) };
            void AddEntry(string title, string path, Keyboard keyboard = null)
            {
                var entry = new Entry { Keyboard = keyboard ?? Keyboard.Default };
                entry.SetBinding(Entry.TextProperty, path + "New");
                entry.SetBinding(VisualElement.BackgroundColorProperty, path + "BGColor");
                entry.TextChanged += textChanged;
                stack.Children.Add(new Label { Text = title });
                stack.Children.Add(entry);
            }
            void AddPicker(string title, string list, string item)
            {
                var picker = new Picker { ItemDisplayBinding = new Binding("CodeDescription") };
                picker.SetBinding(Picker.ItemsSourceProperty, list);
                picker.SetBinding(Picker.SelectedItemProperty, item);
                picker.SelectedIndexChanged += pickerChanged;
                stack.Children.Add(new Label { Text = title });
                stack.Children.Add(picker);
            }
            AddEntry(Resx.AppResources.FirstName + " *", "FirstName");
            AddEntry("Middle Name", "MiddleName");
            AddEntry(Resx.AppResources.LastName + " *", "LastName");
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
            var races = new StackLayout { Spacing = 0 };
            races.SetBinding(BindableLayout.ItemsSourceProperty, "StudentRace");
            BindableLayout.SetItemTemplate(races, new DataTemplate(raceTemplate));
            stack.Children.Add(new Label { Text = "Race" });
            stack.Children.Add(races);
            return stack;
        }
    }

    public partial class OnlineRegStudentInfoUpdate
    {
        private sealed class FormDataItemTemplate
        {
            internal object[] parentValues;
            internal OnlineRegStudentInfoUpdate root;

            internal object LoadDataTemplate() => OnlineRegStudentFormItem.Build(root.Entry_TextChange, root.Picker_SelectedIndexChanged, root.LoadRaceDataTemplate);
        }
    }

    public partial class OnlineRegStudentAddV10
    {
        private sealed class FormDataItemTemplate
        {
            internal object[] parentValues;
            internal OnlineRegStudentAddV10 root;

            internal object LoadDataTemplate() => OnlineRegStudentFormItem.Build(root.Entry_TextChange, root.Picker_SelectedIndexChanged, root.CreateRaceItemTemplate().CreateContent);
        }
    }
}
