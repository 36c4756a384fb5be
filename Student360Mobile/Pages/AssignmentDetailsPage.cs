/*
 * Builds the row template for an assignment's attachment list: each row shows a bound document
 * name and type beside a View button, with a separator underneath. Fonts and styles come from a
 * lookup that checks the page's own resources before the application's, and a string lookup that
 * also unwraps per-platform values.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class AssignmentDetailsPage
    {
        private DataTemplate CreateAttachmentItemTemplate()
        {
            // The factory runs for each cell created, so every row gets its own controls and its
            // own Clicked subscription to ViewButton_Clicked.
            return new DataTemplate(() =>
            {
                Grid rowGrid = new Grid();
                // The star column gives the text all the width the button does not use, and the
                // auto column sizes to fit the button.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                Label documentNameLabel = new Label
                {
                    FontFamily = GetStringResource("BoldFont"),
                    Style = GetResource("minorLabel") as Style
                };
                documentNameLabel.SetBinding(Label.TextProperty, "DocumentName");

                Label documentTypeLabel = new Label
                {
                    Style = GetResource("minorLabel") as Style
                };
                documentTypeLabel.SetBinding(Label.TextProperty, "DocumentType");

                StackLayout documentStack = new StackLayout();
                documentStack.Children.Add(documentNameLabel);
                documentStack.Children.Add(documentTypeLabel);
                Grid.SetColumn(documentStack, 0);
                rowGrid.Children.Add(documentStack);

                Button viewButton = new Button
                {
                    StyleId = "ViewButton",
                    Text = "View",
                    VerticalOptions = LayoutOptions.Center
                };
                viewButton.Clicked += ViewButton_Clicked;
                // Binding to "." sets the row's whole item as the command parameter, so each
                // button carries the attachment it belongs to.
                viewButton.SetBinding(Button.CommandParameterProperty, ".");
                Grid.SetColumn(viewButton, 1);
                rowGrid.Children.Add(viewButton);

                BoxView separator = new BoxView
                {
                    Style = GetResource("separator") as Style
                };

                StackLayout cellLayout = new StackLayout();
                cellLayout.Children.Add(rowGrid);
                cellLayout.Children.Add(separator);

                return new ViewCell { View = cellLayout };
            });
        }

        private object GetResource(string key)
        {
            // Page-level resources take priority over application-level ones with the same key,
            // and a key found in neither returns null.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        private string GetStringResource(string key)
        {
            object value = GetResource(key);

            // An OnPlatform<string> resource is cast to get the current platform's value, and any
            // other non-string value returns null.
            if (value is OnPlatform<string> platformValue)
            {
                return (string)platformValue;
            }

            return value as string;
        }
    }
}
