/*
 * Builds, in code, the list cell that shows one application record as three caption/value rows
 * (created, submitted and status), with a right-pointing caret on the far side.
 * CreateApplicationCell lays the rows out in a grid. It binds each value label to a property of
 * the cell's binding context, so the same cell shows whichever item the list assigns to it. Every
 * label comes from CreateMinorLabel. Both that method and the converter lookups go through
 * FindTemplateResource, which resolves keys first from this page's resources and then from the
 * application's.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class FRMAStudentSummaryPage : ContentPage
    {
        private ViewCell CreateApplicationCell()
        {
            // Column 0 sizes to the widest caption, column 1 takes the remaining width for values,
            // and column 2 sizes to the caret. Each of the three rows is as tall as its content.
            var grid = new Grid { Padding = new Thickness(8) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Created row
            var createdCaption = CreateMinorLabel();
            Grid.SetRow(createdCaption, 0);
            Grid.SetColumn(createdCaption, 0);
            createdCaption.Text = "Created";
            createdCaption.TextColor = Color.Gray;
            grid.Children.Add(createdCaption);

            // Spacing is zero, so gaps come only from the margins below: 5 units between the date
            // and "by", and 5 + 5 = 10 between "by" and the name.
            var createdPanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            Grid.SetRow(createdPanel, 0);
            Grid.SetColumn(createdPanel, 1);

            var createdDate = CreateMinorLabel();
            // The date shows as a two-digit month, a two-digit day and a four-digit year,
            // separated by slashes.
            createdDate.SetBinding(Label.TextProperty, new Binding("CreatedDate", stringFormat: "{0:MM/dd/yyyy}"));
            createdPanel.Children.Add(createdDate);

            var createdBy = CreateMinorLabel();
            createdBy.Text = "by";
            createdBy.TextColor = Color.Gray;
            createdBy.Margin = new Thickness(5, 0, 5, 0);
            createdPanel.Children.Add(createdBy);

            var createdByName = CreateMinorLabel();
            createdByName.SetBinding(Label.TextProperty, new Binding("CreatedByName"));
            createdByName.TextColor = Color.DarkSlateGray;
            createdByName.Margin = new Thickness(5, 0, 5, 0);
            createdPanel.Children.Add(createdByName);

            grid.Children.Add(createdPanel);

            // Submitted row
            var submittedCaption = CreateMinorLabel();
            Grid.SetRow(submittedCaption, 1);
            Grid.SetColumn(submittedCaption, 0);
            submittedCaption.Text = "Submitted";
            submittedCaption.TextColor = Color.Gray;
            grid.Children.Add(submittedCaption);

            var submittedPanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            Grid.SetRow(submittedPanel, 1);
            Grid.SetColumn(submittedPanel, 1);
            // Only the submitted value panel is hidden through this binding, and its "Submitted"
            // caption stays in the grid. Visibility comes from SubmittedByName through the
            // "StringNull" converter, not from SubmittedDate.
            submittedPanel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("SubmittedByName", converter: (IValueConverter)FindTemplateResource("StringNull")));

            var submittedDate = CreateMinorLabel();
            submittedDate.SetBinding(Label.TextProperty, new Binding("SubmittedDate", stringFormat: "{0:MM/dd/yyyy}"));
            submittedPanel.Children.Add(submittedDate);

            var submittedBy = CreateMinorLabel();
            submittedBy.Text = "by";
            submittedBy.TextColor = Color.Gray;
            submittedBy.Margin = new Thickness(5, 0, 5, 0);
            submittedPanel.Children.Add(submittedBy);

            var submittedByName = CreateMinorLabel();
            submittedByName.SetBinding(Label.TextProperty, new Binding("SubmittedByName"));
            submittedByName.TextColor = Color.Gray;
            submittedByName.Margin = new Thickness(5, 0, 5, 0);
            submittedPanel.Children.Add(submittedByName);

            grid.Children.Add(submittedPanel);

            // Status row
            var statusCaption = CreateMinorLabel();
            Grid.SetRow(statusCaption, 2);
            Grid.SetColumn(statusCaption, 0);
            statusCaption.Text = "Status";
            statusCaption.TextColor = Color.Gray;
            grid.Children.Add(statusCaption);

            var status = CreateMinorLabel();
            Grid.SetRow(status, 2);
            Grid.SetColumn(status, 1);
            // Font family, text and colour all read Status, so one status value drives its look
            // through the "boldFont" and "color" converters.
            status.SetBinding(Label.FontFamilyProperty,
                new Binding("Status", converter: (IValueConverter)FindTemplateResource("boldFont")));
            status.SetBinding(Label.TextProperty, new Binding("Status"));
            status.SetBinding(Label.TextColorProperty,
                new Binding("Status", converter: (IValueConverter)FindTemplateResource("color")));
            grid.Children.Add(status);

            var caret = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 30,
                Source = ImageSource.FromFile("rightcaret"),
                VerticalOptions = LayoutOptions.Center
            };
            // No row is set, so the caret starts in row 0 and its span carries it down beside the
            // caption rows, centred vertically.
            Grid.SetColumn(caret, 2);
            Grid.SetRowSpan(caret, 4);
            grid.Children.Add(caret);

            return new ViewCell { View = grid };
        }

        private Label CreateMinorLabel()
        {
            // Each call returns a new Label, because a view can have only one parent and every
            // caption and value needs its own.
            return new Label { Style = (Style)FindTemplateResource("minorLabel") };
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page key hides an
        /// application key of the same name. A key found in neither place yields null, and a null
        /// Resources collection is skipped rather than dereferenced.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
