/*
 * Builds, in code, the view for one absence notice. The grid has six rows and three columns: start
 * and end date pickers, each with a Now button; a reason editor with a character counter; and an
 * attachment list whose rows come from AttachmentListScope.AttachmentRowTemplate. root must be set
 * before LoadDataTemplate runs, because the method wires root's click handlers and looks up styles
 * through root. Bindings resolve against the item's binding context through its StartDate,
 * EndDate, Reason and Attachments properties.
 */
namespace Student360Mobile.Pages
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class AbsentNoticeDetailsPage : ContentPage
    {
        private sealed partial class NoticeTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// The page that supplies the Now click handlers and the first resource dictionary
            /// searched. If it is null, the first GetResource call throws.
            /// </summary>
            internal AbsentNoticeDetailsPage root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                // Each call creates a new grid with its own name scope, so StartDatePicker and
                // EndDatePicker are registered once per notice view instead of clashing at page
                // level.
                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);

                grid.RowSpacing = 2D;
                grid.ColumnSpacing = 2D;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Five auto-height rows are followed by one star row, which takes the remaining
                // height for the attachment list.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1D, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2D, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3D, GridUnitType.Star) });
                // The third column is a fixed 100 units for the Now buttons, and the first two
                // split the rest 2:3. For example, at width 600, 100 goes to the buttons and 4
                // goes to the two 2-unit spacings, leaving 496, which divides into 198.4 and
                // 297.6.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100D, GridUnitType.Absolute) });

                // Start date row
                var startDateLabel = new Label();
                Grid.SetRow(startDateLabel, 0);
                Grid.SetColumn(startDateLabel, 0);
                startDateLabel.Margin = new Thickness(5D, 0D, 0D, 0D);
                startDateLabel.VerticalTextAlignment = TextAlignment.Center;
                startDateLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                startDateLabel.Style = (Style)GetResource("minorLabel");
                startDateLabel.Text = "Start Date";
                grid.Children.Add(startDateLabel);

                var startDateLayout = new StackLayout();
                Grid.SetRow(startDateLayout, 0);
                Grid.SetColumn(startDateLayout, 1);
                startDateLayout.Orientation = StackOrientation.Horizontal;
                startDateLayout.HorizontalOptions = LayoutOptions.StartAndExpand;

                var startDatePicker = new DatePicker();
                ((INameScope)nameScope).RegisterName("StartDatePicker", startDatePicker);
                startDatePicker.StyleId = "StartDatePicker";
                startDatePicker.Margin = new Thickness(5D, 0D, 0D, 0D);
                startDatePicker.BackgroundColor = Color.Transparent;
                startDatePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
                // The Xamarin.Forms DatePicker clamps its Date to between 2021-01-01 and
                // 2030-12-31. These limits are set before the binding is attached.
                startDatePicker.MaximumDate = new System.DateTime(2030, 12, 31);
                startDatePicker.MinimumDate = new System.DateTime(2021, 1, 1);
                startDatePicker.Style = (Style)GetResource("datePickerMedium");
                // A TwoWay binding, so a date picked here is written back to the item's StartDate.
                startDatePicker.SetBinding(DatePicker.DateProperty, "StartDate", BindingMode.TwoWay);
                startDatePicker.WidthRequest = 350D;
                // Shows dates as month-day-year, so 5 March 2024 appears as "03-05-2024".
                startDatePicker.Format = "MM-dd-yyyy";
                startDateLayout.Children.Add(startDatePicker);
                grid.Children.Add(startDateLayout);

                var startDateNowButton = new Button();
                Grid.SetRow(startDateNowButton, 0);
                Grid.SetColumn(startDateNowButton, 2);
                startDateNowButton.Text = "Now";
                // The handler is the page's own. The button's binding context is inherited from
                // the grid, so it is this notice's item.
                startDateNowButton.Clicked += root.StartDateNowButton_Clicked;
                startDateNowButton.WidthRequest = 100D;
                grid.Children.Add(startDateNowButton);

                // End date row
                var endDateLabel = new Label();
                Grid.SetRow(endDateLabel, 1);
                Grid.SetColumn(endDateLabel, 0);
                endDateLabel.Margin = new Thickness(5D, 0D, 0D, 0D);
                endDateLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                endDateLabel.VerticalTextAlignment = TextAlignment.Center;
                endDateLabel.Style = (Style)GetResource("minorLabel");
                endDateLabel.Text = "End Date";
                grid.Children.Add(endDateLabel);

                var endDateLayout = new StackLayout();
                Grid.SetRow(endDateLayout, 1);
                Grid.SetColumn(endDateLayout, 1);
                endDateLayout.Orientation = StackOrientation.Horizontal;
                endDateLayout.HorizontalOptions = LayoutOptions.StartAndExpand;

                var endDatePicker = new DatePicker();
                ((INameScope)nameScope).RegisterName("EndDatePicker", endDatePicker);
                endDatePicker.StyleId = "EndDatePicker";
                endDatePicker.Margin = new Thickness(5D, 0D, 0D, 0D);
                endDatePicker.BackgroundColor = Color.Transparent;
                endDatePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
                endDatePicker.MaximumDate = new System.DateTime(2030, 12, 31);
                endDatePicker.MinimumDate = new System.DateTime(2021, 1, 1);
                // Like the start picker, picking a date writes it back to EndDate.
                endDatePicker.SetBinding(DatePicker.DateProperty, "EndDate", BindingMode.TwoWay);
                endDatePicker.Style = (Style)GetResource("datePickerMedium");
                endDatePicker.WidthRequest = 350D;
                endDatePicker.Format = "MM-dd-yyyy";
                endDateLayout.Children.Add(endDatePicker);
                grid.Children.Add(endDateLayout);

                var endDateNowButton = new Button();
                Grid.SetRow(endDateNowButton, 1);
                Grid.SetColumn(endDateNowButton, 2);
                endDateNowButton.Text = "Now";
                // Wired to the page in the same way as the start date's Now button.
                endDateNowButton.Clicked += root.EndDateNowButton_Clicked;
                endDateNowButton.WidthRequest = 100D;
                grid.Children.Add(endDateNowButton);

                // Reason
                var reasonLayout = new StackLayout();
                Grid.SetRow(reasonLayout, 2);
                Grid.SetColumn(reasonLayout, 0);
                // Spans all three columns so the reason editor uses the full width.
                Grid.SetColumnSpan(reasonLayout, 3);
                reasonLayout.MinimumHeightRequest = 250D;
                reasonLayout.Spacing = 0D;
                reasonLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                var reasonEditor = new Editor();
                // With TextChanges, the editor grows in height as text is added.
                reasonEditor.AutoSize = EditorAutoSizeOption.TextChanges;
                reasonEditor.MinimumHeightRequest = 300D;
                reasonEditor.Margin = new Thickness(5D, 0D, 5D, 0D);
                reasonEditor.HorizontalOptions = LayoutOptions.FillAndExpand;
                // Must stay equal to the "500" passed to the counter converter below. If one
                // changes without the other, the counter no longer matches the real limit.
                reasonEditor.MaxLength = 500;
                reasonEditor.VerticalOptions = LayoutOptions.StartAndExpand;
                reasonEditor.Placeholder = "Reason";
                reasonEditor.SetBinding(Editor.TextProperty, "Reason", BindingMode.TwoWay);
                // The resource is cast to Color, so a "fontColor" entry of another type throws
                // here.
                reasonEditor.TextColor = (Color)GetResource("fontColor");
                reasonLayout.Children.Add(reasonEditor);
                grid.Children.Add(reasonLayout);

                var counterLabel = new Label();
                Grid.SetRow(counterLabel, 3);
                Grid.SetColumn(counterLabel, 0);
                // Binds to the same Reason the editor writes through its TwoWay binding, so the
                // counter follows typing. The converter comes from the "counter" resource and
                // receives "500" as its parameter.
                counterLabel.SetBinding(Label.TextProperty, new Binding("Reason", converter: (IValueConverter)GetResource("counter"), converterParameter: "500"));
                Grid.SetColumnSpan(counterLabel, 3);
                counterLabel.Style = (Style)GetResource("minorLabel");
                counterLabel.VerticalOptions = LayoutOptions.Center;
                counterLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                counterLabel.VerticalTextAlignment = TextAlignment.Center;
                counterLabel.Padding = new Thickness(5D, 0D, 10D, 0D);
                grid.Children.Add(counterLabel);

                // Attachments
                var attachmentLabel = new Label();
                Grid.SetRow(attachmentLabel, 4);
                Grid.SetColumn(attachmentLabel, 0);
                Grid.SetColumnSpan(attachmentLabel, 3);
                attachmentLabel.Text = "Attachment";
                attachmentLabel.Style = (Style)GetResource("minorLabel");
                attachmentLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                attachmentLabel.VerticalTextAlignment = TextAlignment.Start;
                attachmentLabel.Padding = new Thickness(5D, 0D, 0D, 0D);
                grid.Children.Add(attachmentLabel);

                var attachmentsLayout = new StackLayout();
                Grid.SetRow(attachmentsLayout, 5);
                Grid.SetColumn(attachmentsLayout, 0);
                Grid.SetColumnSpan(attachmentsLayout, 3);
                attachmentsLayout.Padding = new Thickness(5D, 5D, 5D, 0D);
                // Each entry in the item's Attachments collection becomes one row of this layout.
                attachmentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Attachments");
                attachmentsLayout.VerticalOptions = LayoutOptions.Fill;
                var attachmentTemplate = new AttachmentListScope.AttachmentRowTemplate();
                attachmentTemplate.root = root;
                // One AttachmentRowTemplate, given the same root, is shared by all rows of this
                // notice. DataTemplate calls its LoadDataTemplate once for each attachment, so the
                // row tap handlers wire to the page.
                BindableLayout.SetItemTemplate(attachmentsLayout, new DataTemplate(attachmentTemplate.LoadDataTemplate));
                grid.Children.Add(attachmentsLayout);
                return grid;
            }

            /// <summary>
            /// Searches the page's resources first, so a page entry overrides an application entry
            /// with the same key. When the key is in neither dictionary, the application
            /// dictionary's indexer throws.
            /// </summary>
            private object GetResource(string key)
            {
                object value;
                if (root.Resources != null && root.Resources.TryGetValue(key, out value))
                {
                    return value;
                }

                return Application.Current.Resources[key];
            }
        }
    }
}
