/*
 * Builds in code the item view for each student in the emergency contact list: a two-column grid
 * holding a header row, a relationship row, a leave-with-student row and a separator. Each row
 * binds to properties of the item's student object. The checkbox and picker events go to handlers
 * on the page held in root, so root must be set before LoadDataTemplate runs. Styles and the
 * HideShow converter come from LookupResource, which checks the page's resources before the
 * application's, and label texts come from TranslateText.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages {
    public partial class HouseholdParentsEmergencyCtUpdate : ContentPage {
        private sealed partial class EmergencyContactTemplate {
            /// <summary>
            /// The owning page; every item built here uses its resources and event handlers.
            /// </summary>
            internal HouseholdParentsEmergencyCtUpdate root;
            internal object LoadDataTemplate() {
                // Each call returns a new grid, one per list item.
                var grid = new Grid { RowSpacing = 0d };
                // A name scope per grid keeps the name Selected unique within each item.
                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                // ClassId carries the student id, so code that reaches the grid can tell which
                // student it shows.
                grid.SetBinding(Element.ClassIdProperty, new Binding("StudentId"));
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The 2:3 star widths split the width into two fifths and three fifths; every row
                // spans both columns.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3d, GridUnitType.Star) });

                // Student header: selection checkbox and name
                var headerLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0d,
                    HeightRequest = 30d
                };
                Grid.SetRow(headerLayout, 0);
                Grid.SetColumn(headerLayout, 0);
                Grid.SetColumnSpan(headerLayout, 2);

                var selectedCheckBox = new CheckBox();
                ((INameScope)nameScope).RegisterName("Selected", selectedCheckBox);
                if (selectedCheckBox.StyleId == null) {
                    selectedCheckBox.StyleId = "Selected";
                }
                // StudentCheckedNew also enables the relationship picker and the leave checkbox
                // below, so unchecking a student locks that student's other fields.
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("StudentCheckedNew", BindingMode.TwoWay));
                selectedCheckBox.WidthRequest = 25d;
                selectedCheckBox.HorizontalOptions = LayoutOptions.Start;
                // ClassId Main marks this as the row's selection checkbox, set apart from the
                // leave checkbox, which uses the same handler.
                selectedCheckBox.ClassId = "Main";
                selectedCheckBox.CheckedChanged += root.CheckBox_CheckedChanged;
                selectedCheckBox.Margin = new Thickness(-3d, 0d, 30d, 0d);
                selectedCheckBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("StudentCheckedBGColor"));
                headerLayout.Children.Add(selectedCheckBox);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding("StudentName"));
                nameLabel.FontAttributes = FontAttributes.Bold;
                nameLabel.Style = (Style)LookupResource("sectionHeaderLabel");
                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                headerLayout.Children.Add(nameLabel);
                grid.Children.Add(headerLayout);

                // Relationship of the contact
                var relationshipLayout = new StackLayout {
                    Margin = new Thickness(60d, 3d, 0d, 3d),
                    WidthRequest = 320d
                };
                Grid.SetRow(relationshipLayout, 1);
                Grid.SetColumn(relationshipLayout, 0);
                Grid.SetColumnSpan(relationshipLayout, 2);

                var relationshipLabel = new Label();
                relationshipLabel.Text = TranslateText("RelationshipOfContact", "*");
                // Visibility comes from the HideShow converter, given the student id and a
                // parameter naming the section and the field.
                relationshipLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("StudentId",
                    converter: (IValueConverter)LookupResource("HideShow"),
                    converterParameter: "Emergency Contact|Relationship"));
                relationshipLabel.Style = (Style)LookupResource("minorLabel");
                relationshipLabel.VerticalOptions = LayoutOptions.Center;
                relationshipLayout.Children.Add(relationshipLabel);

                var relationshipPicker = new Picker();
                relationshipPicker.Title = "";
                relationshipPicker.Style = (Style)LookupResource("minorPicker");
                // On iOS the selection is committed when the picker is dismissed rather than while
                // the wheel scrolls.
                relationshipPicker.SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
                relationshipPicker.HorizontalOptions = LayoutOptions.Fill;
                relationshipPicker.VerticalOptions = LayoutOptions.Center;
                relationshipPicker.WidthRequest = 180d;
                // Items come from the student's own RelationshipList, each shown by its
                // CodeDescription, and the selection binds to RelationshipItem, which is two-way
                // by default for SelectedItem.
                relationshipPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("RelationshipList"));
                relationshipPicker.ItemDisplayBinding = new Binding("CodeDescription");
                relationshipPicker.SetBinding(Picker.SelectedItemProperty, new Binding("RelationshipItem"));
                relationshipPicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("StudentCheckedNew"));
                relationshipPicker.SelectedIndexChanged += root.Picker_SelectedIndexChanged;
                relationshipPicker.SetBinding(VisualElement.BackgroundColorProperty, new Binding("RelationshipBGColor"));
                relationshipLayout.Children.Add(relationshipPicker);
                grid.Children.Add(relationshipLayout);

                // Allowed to leave with the student
                var leaveLayout = new StackLayout {
                    Margin = new Thickness(60d, 4d, 0d, 3d),
                    Spacing = 0d
                };
                Grid.SetRow(leaveLayout, 2);
                Grid.SetColumn(leaveLayout, 0);
                Grid.SetColumnSpan(leaveLayout, 2);
                // The row and its checkbox get the same converter input and parameter, so they
                // show or hide together.
                leaveLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("StudentId",
                    converter: (IValueConverter)LookupResource("HideShow"),
                    converterParameter: "Emergency Contact|Allow to Leave with Student"));
                leaveLayout.Orientation = StackOrientation.Horizontal;
                leaveLayout.Padding = new Thickness(0d);

                var leaveLabel = new Label();
                leaveLabel.Style = (Style)LookupResource("minorLabel");
                leaveLabel.Text = TranslateText("StudentMayLeave", null);
                leaveLabel.VerticalOptions = LayoutOptions.Center;
                leaveLabel.Margin = new Thickness(3d, 3d, 0d, 3d);
                leaveLayout.Children.Add(leaveLabel);

                var leaveCheckBox = new CheckBox();
                leaveCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("StudentAllowToLeaveNew", BindingMode.TwoWay));
                leaveCheckBox.WidthRequest = 25d;
                leaveCheckBox.HorizontalOptions = LayoutOptions.Center;
                leaveCheckBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("StudentId",
                    converter: (IValueConverter)LookupResource("HideShow"),
                    converterParameter: "Emergency Contact|Allow to Leave with Student"));
                leaveCheckBox.SetBinding(VisualElement.IsEnabledProperty, new Binding("StudentCheckedNew"));
                leaveCheckBox.CheckedChanged += root.CheckBox_CheckedChanged;
                leaveCheckBox.Margin = new Thickness(10d, 0d, 0d, 0d);
                leaveCheckBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("LivesWithBGColor"));
                leaveLayout.Children.Add(leaveCheckBox);
                grid.Children.Add(leaveLayout);

                var separator = new BoxView();
                Grid.SetRow(separator, 3);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 2);
                separator.Style = (Style)LookupResource("separator");
                grid.Children.Add(separator);

                return grid;
            }

            private object LookupResource(string key) {
                object value;
                // For the same key, a page resource takes precedence over an application resource.
                if (root.Resources != null && root.Resources.TryGetValue(key, out value)) {
                    return value;
                }
                // Keys not found on the page are read from the application-wide dictionary.
                return Application.Current.Resources[key];
            }

            private static string TranslateText(string text, string parameter) {
                var translate = new TranslateExtension();
                // Parameter is set only when one is given; the relationship label passes "*".
                if (parameter != null) {
                    translate.Parameter = parameter;
                }
                translate.Text = text;
                // ProvideValue is called with no service provider, and its result is cast to
                // string.
                return (string)((IMarkupExtension)translate).ProvideValue(null);
            }
        }
    }
}
