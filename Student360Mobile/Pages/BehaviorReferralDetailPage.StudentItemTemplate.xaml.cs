/*
 * Builds the item template for a per-student list on the behavior referral page. Each item is a
 * three-column grid with a name row, an incident-code picker row and a separator. Row controls
 * bind to the student entry that is the item's binding context. The picker's list of codes comes
 * from the page-level element named vm, so every row chooses from the same lookup. Styles are
 * resolved through FindStyle, which checks the page's resources before the application's.
 */
using Xamarin.Forms;
using Student360Mobile.ViewModels;

namespace Student360Mobile.Pages
{
    public partial class BehaviorReferralDetailPage : ContentPage
    {
        private DataTemplate CreateStudentItemTemplate()
        {
            // The factory runs once for each generated item, so every row gets its own grid and
            // controls.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // Columns are a caption sized to its text, a value column taking the remaining
                // width, and a fixed 50-unit column that no control in this template is placed in.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var nameCaption = new Label { Text = "Name: ", Style = FindStyle("majorLabel") };
                Grid.SetRow(nameCaption, 0);
                Grid.SetColumn(nameCaption, 0);
                grid.Children.Add(nameCaption);

                var nameLabel = new Label { Style = FindStyle("majorLabel") };
                nameLabel.SetBinding(Label.TextProperty, "DisplayName");
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 1);
                grid.Children.Add(nameLabel);

                var incidentCaption = new Label { Text = "Incident Code: ", Style = FindStyle("minorLabel") };
                Grid.SetRow(incidentCaption, 1);
                Grid.SetColumn(incidentCaption, 0);
                grid.Children.Add(incidentCaption);

                var incidentPicker = new Picker
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = FindStyle("minorPicker"),
                    Title = "",
                    ItemDisplayBinding = new Binding("CodeDesc", BindingMode.TwoWay),
                    VerticalOptions = LayoutOptions.Center
                };
                // On iOS the picker commits its SelectedItem only when the user finishes, not on
                // every wheel scroll, so IncidentCodeItem isn't rewritten while scrolling.
                incidentPicker.SetValue(
                    Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty,
                    Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
                // ItemsSource binds to the element named vm rather than to the row's context.
                // SelectedItem binds to the row's IncidentCodeItem, so the chosen code is stored
                // for each student.
                incidentPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("IncidentCodesLookUp", source: FindByName("vm")));
                incidentPicker.SetBinding(Picker.SelectedItemProperty, "IncidentCodeItem");
                Grid.SetRow(incidentPicker, 1);
                Grid.SetColumn(incidentPicker, 1);
                grid.Children.Add(incidentPicker);

                var separator = new BoxView
                {
                    Style = FindStyle("separator"),
                    Margin = new Thickness(0, 5, 0, 10)
                };
                Grid.SetColumn(separator, 0);
                Grid.SetRow(separator, 2);
                // Spans the caption and value columns and leaves the fixed third column uncovered.
                Grid.SetColumnSpan(separator, 2);
                grid.Children.Add(separator);

                return grid;
            });
        }

        /// <summary>
        /// Looks up a style in the page's own resources first, and falls back to the
        /// application-wide dictionary when the page has no resources or lacks the key.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
