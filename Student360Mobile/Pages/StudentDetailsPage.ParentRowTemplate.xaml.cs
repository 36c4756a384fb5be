/*
 * Builds the row template for the Parents list in code. Each row is a two-row, two-column grid: a
 * full-width separator on top, then name, relationship and parent-type labels on the left and a
 * caret image on the right. Tapping anywhere on a row runs the OnContactTapped command of the
 * list's binding context and passes the row's own item. Styles and the visibility converter are
 * read from the page's Resources dictionary, so those keys must be present there whenever a row is
 * created.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	public partial class StudentDetailsPage : ContentPage
	{
        /// <summary>
        /// The factory lambda runs each time the list creates a row, so every row gets its own
        /// grid, labels and gesture recognizer and nothing is shared between rows.
        /// </summary>
        DataTemplate LoadDataTemplate()
        {
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                Grid parentGrid = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width = GridLength.Auto}
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                    },
                    VerticalOptions = LayoutOptions.Center
                };


                var tapGestureRecognizer = new TapGestureRecognizer();
                // The command path starts at the Parents list's BindingContext, not the row's,
                // because the row's context is the item itself. The "." binding below passes that
                // item as the parameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnContactTapped", source: Parents));
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                parentGrid.GestureRecognizers.Add(tapGestureRecognizer);

                // A missing key in Resources throws KeyNotFoundException here, and only when a row
                // is built, not when the template is assigned.
                BoxView separator = new BoxView() { Style = (Style)Resources["separator"]};
                // Placing the separator in row 0 across both columns draws it above the text and
                // the caret alike.
                parentGrid.Children.Add(separator, 0, 0);
                Grid.SetRow(separator, 0);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 2);

                StackLayout nameStackLayout = new StackLayout();
                Label majorLabel = new Label { Style = (Style)Resources["majorLabel"] };
                majorLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                majorLabel.VerticalOptions = LayoutOptions.Center;
                nameStackLayout.Children.Add(majorLabel);

                Label minorLabel = new Label { Style = (Style)Resources["minorLabel"] };
                minorLabel.SetBinding(Label.TextProperty, new Binding("Relationship"));
                minorLabel.VerticalOptions = LayoutOptions.Center;
                nameStackLayout.Children.Add(minorLabel);

                Label parentTypeLabel = new Label { Style = (Style)Resources["minorLabel"] };
                parentTypeLabel.SetBinding(Label.TextProperty, new Binding("ParentType"));
                parentTypeLabel.VerticalOptions = LayoutOptions.Center;
                // Visibility is bound to the same ParentType value through the converter stored
                // under "V10", so whether this label shows depends on that converter's result for
                // each item.
                parentTypeLabel.SetBinding(Label.IsVisibleProperty, new Binding("ParentType", converter: (Resources["V10"] as IValueConverter)));
                nameStackLayout.Children.Add(parentTypeLabel);

                // Added without a position, then moved by SetRow and SetColumn to row 1, column 0,
                // under the separator.
                parentGrid.Children.Add(nameStackLayout);
                Grid.SetRow(nameStackLayout, 1);
                Grid.SetColumn(nameStackLayout, 0);

                Image rightCaret = new Image
                {
                    HeightRequest = 20,
                    Source = ImageSource.FromFile("rightcaret.png"),
                    VerticalOptions = LayoutOptions.Center
                };

                parentGrid.Children.Add(rightCaret);
                Grid.SetRow(rightCaret, 1);
                Grid.SetColumn(rightCaret, 1);

                return parentGrid;
            });
            return dataTemplate;
        }
    }
}
