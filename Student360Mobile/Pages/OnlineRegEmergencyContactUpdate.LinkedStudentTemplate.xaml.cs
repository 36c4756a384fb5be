/*
 * Draws one row per linked student for the emergency contact form. Each row is a four-row grid: a
 * header with a selection checkbox and the student's name, a relationship picker, an optional "may
 * leave with student" checkbox, and a separator. Edits flow back to the row item through two-way
 * bindings. Change events go to the owning page's handlers through root, so root must be assigned
 * before LoadDataTemplate runs. Resources are resolved from the page first and then from the
 * application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	public partial class OnlineRegEmergencyContactUpdate
	{
        private sealed partial class StudentRows
        {
            internal sealed partial class StudentRowTemplate
            {
                /// <summary>
                /// Dereferenced without a null check by every event hookup and by FindResource.
                /// </summary>
                internal OnlineRegEmergencyContactUpdate root;
                internal object LoadDataTemplate()
                {
                    var grid = new Grid
                    {
                        RowSpacing = 0,
                    };
                    // Each row gets its own name scope, so the name "Selected" can be registered
                    // once per row instance without clashing with other rows.
                    var nameScope = new NameScope();
                    NameScope.SetNameScope(grid, nameScope);
                    // The row's ClassId carries its StudentId, which gives the grid an identifier
                    // tied to its item.
                    grid.SetBinding(Element.ClassIdProperty, new Binding("StudentId"));
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // The widths split 2:3; for example, 500 units of width gives 200 and 300.
                    // Every child spans both columns, though.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

                    var headerLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        HeightRequest = 30,
                    };
                    Grid.SetRow(headerLayout, 0);
                    Grid.SetColumn(headerLayout, 0);
                    Grid.SetColumnSpan(headerLayout, 2);

                    // ClassId "Main" lets the shared CheckBox_CheckedChanged handler tell this
                    // selection box apart from the allow-to-leave box, which has no ClassId.
                    var selected = new CheckBox
                    {
                        WidthRequest = 25,
                        HorizontalOptions = LayoutOptions.Start,
                        ClassId = "Main",
                        Margin = new Thickness(-3, 0, 30, 0),
                    };
                    ((INameScope)nameScope).RegisterName("Selected", selected);
                    // An existing StyleId is kept; the registered name is only a fallback.
                    if (selected.StyleId == null)
                    {
                        selected.StyleId = "Selected";
                    }
                    // TwoWay writes the tick back to StudentCheckedNew. The relationship picker
                    // and the allow-to-leave box bind IsEnabled to the same property, so unticking
                    // a student disables both.
                    selected.SetBinding(CheckBox.IsCheckedProperty, new Binding("StudentCheckedNew", BindingMode.TwoWay));
                    selected.CheckedChanged += root.CheckBox_CheckedChanged;
                    selected.SetBinding(VisualElement.BackgroundColorProperty, new Binding("StudentCheckedBGColor"));
                    headerLayout.Children.Add(selected);

                    var studentNameLabel = new Label
                    {
                        FontAttributes = FontAttributes.Bold,
                        Style = (Style)FindResource("minorLabel"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    studentNameLabel.SetBinding(Label.TextProperty, new Binding("StudentName"));
                    headerLayout.Children.Add(studentNameLabel);
                    grid.Children.Add(headerLayout);

                    var relationshipLayout = new StackLayout
                    {
                        Margin = new Thickness(60, 3, 0, 3),
                        WidthRequest = 320,
                    };
                    Grid.SetRow(relationshipLayout, 1);
                    Grid.SetColumn(relationshipLayout, 0);
                    Grid.SetColumnSpan(relationshipLayout, 2);

                    var relationshipLabel = new Label
                    {
                        Text = (string)((IMarkupExtension)new TranslateExtension
                        {
                            Text = "RelationshipOfContact",
                            Parameter = "*",
                        }).ProvideValue(null),
                        Style = (Style)FindResource("minorLabel"),
                        VerticalOptions = LayoutOptions.Center,
                    };
                    relationshipLayout.Children.Add(relationshipLabel);

                    var relationshipPicker = new Picker
                    {
                        Title = "",
                        Style = (Style)FindResource("minorPicker"),
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 180,
                    };
                    // On iOS, WhenFinished commits the selection only when the picker is
                    // dismissed, so SelectedIndexChanged fires once rather than on every wheel
                    // movement.
                    relationshipPicker.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
                    relationshipPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("RelationshipList"));
                    relationshipPicker.ItemDisplayBinding = new Binding("CodeDescription");
                    // Picker.SelectedItem binds two-way by default, so a choice updates
                    // RelationshipItemChild on the row item.
                    relationshipPicker.SetBinding(Picker.SelectedItemProperty, new Binding("RelationshipItemChild"));
                    relationshipPicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("StudentCheckedNew"));
                    relationshipPicker.SelectedIndexChanged += root.Picker_SelectedIndexChanged;
                    relationshipPicker.SetBinding(VisualElement.BackgroundColorProperty, new Binding("RelationshipBGColor"));
                    relationshipLayout.Children.Add(relationshipPicker);
                    grid.Children.Add(relationshipLayout);

                    var leaveLayout = new StackLayout
                    {
                        Margin = new Thickness(60, 4, 0, 3),
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(0),
                    };
                    Grid.SetRow(leaveLayout, 2);
                    Grid.SetColumn(leaveLayout, 0);
                    Grid.SetColumnSpan(leaveLayout, 2);
                    // The whole line is shown or hidden by the HideShow converter, fed the
                    // StudentId and a pipe-separated pair of names as its parameter. The checkbox
                    // below repeats the same binding.
                    leaveLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("StudentId", converter: (IValueConverter)FindResource("HideShow"), converterParameter: "Emergency Contact|Allow to Leave with Student"));

                    var mayLeaveLabel = new Label
                    {
                        Style = (Style)FindResource("minorLabel"),
                        Text = (string)((IMarkupExtension)new TranslateExtension
                        {
                            Text = "StudentMayLeave",
                        }).ProvideValue(null),
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(3, 3, 0, 3),
                    };
                    leaveLayout.Children.Add(mayLeaveLabel);

                    var allowToLeave = new CheckBox
                    {
                        WidthRequest = 25,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new Thickness(10, 0, 0, 0),
                    };
                    allowToLeave.SetBinding(CheckBox.IsCheckedProperty, new Binding("StudentAllowToLeaveNew", BindingMode.TwoWay));
                    // Duplicates the parent's visibility rule, so the box stays hidden even if the
                    // parent's rule is changed alone.
                    allowToLeave.SetBinding(VisualElement.IsVisibleProperty, new Binding("StudentId", converter: (IValueConverter)FindResource("HideShow"), converterParameter: "Emergency Contact|Allow to Leave with Student"));
                    allowToLeave.SetBinding(VisualElement.IsEnabledProperty, new Binding("StudentCheckedNew"));
                    // Shares the page handler with the selection box. Since this box has no
                    // ClassId, the handler cannot match it against "Main".
                    allowToLeave.CheckedChanged += root.CheckBox_CheckedChanged;
                    allowToLeave.SetBinding(VisualElement.BackgroundColorProperty, new Binding("LivesWithBGColor"));
                    leaveLayout.Children.Add(allowToLeave);
                    grid.Children.Add(leaveLayout);

                    var separator = new BoxView
                    {
                        Style = (Style)FindResource("separator"),
                    };
                    // Row 3 is the last row, so the separator closes off each student's block.
                    Grid.SetRow(separator, 3);
                    Grid.SetColumn(separator, 0);
                    Grid.SetColumnSpan(separator, 2);
                    grid.Children.Add(separator);

                    return grid;
                }

                /// <summary>
                /// Looks in the page's resources first, then in the application's, and returns null
                /// when neither has the key. A page key therefore shadows an application key of the
                /// same name. For example, "HideShow" is found on the page, while "minorLabel"
                /// falls through to the application.
                /// </summary>
                private object FindResource(string key)
                {
                    if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                    // The null-conditional covers a missing Application.Current as well as missing
                    // resources.
                    if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    {
                        return value;
                    }
                    // Callers cast the result directly, so a missing key leaves the control with
                    // no style or converter.
                    return null;
                }
            }
        }
    }
}
