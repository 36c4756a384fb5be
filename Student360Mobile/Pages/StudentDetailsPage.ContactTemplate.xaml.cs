/*
 * Builds in code the row template for the student's contact list. Each row is a two-column grid
 * with a separator on top, the contact's name, markers and relationship on the left, and an
 * emergency call sequence plus a caret image on the right. Tapping a row runs the OnContactTapped
 * command taken from the Parents element's binding context and passes the row's own item. Styles,
 * colours and converters come from FindResource, which searches the page's resources before the
 * application's.
 */
using Student360Mobile.ViewModels;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class StudentDetailsPage : ContentPage
    {
        private DataTemplate CreateContactTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var tapGesture = new TapGestureRecognizer();
                // The command is bound through Parents' BindingContext because each row's own
                // context is the contact item, not the page's view model.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnContactTapped", source: Parents));
                // The path "." passes the whole contact object as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                var separator = new BoxView
                {
                    Style = (Style)FindResource("separator")
                };
                // The separator spans both columns of row 0, so it stretches across the full row
                // width above the details.
                Grid.SetRow(separator, 0);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 2);
                grid.Children.Add(separator);

                var detailsLayout = new StackLayout();
                Grid.SetRow(detailsLayout, 1);
                Grid.SetColumn(detailsLayout, 0);

                var nameLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                // Two name labels share the Name binding. This red, bold one is visible when
                // ShowRestrictionWithNameV10 is true, and the plain one below binds the same flag
                // through the BoolRev converter.
                var restrictedNameLabel = new Label
                {
                    Style = (Style)FindResource("majorLabel"),
                    TextColor = Color.Red,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center
                };
                restrictedNameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                restrictedNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRestrictionWithNameV10"));
                nameLayout.Children.Add(restrictedNameLabel);

                var nameLabel = new Label
                {
                    Style = (Style)FindResource("majorLabel"),
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRestrictionWithNameV10", converter: (IValueConverter)FindResource("BoolRev")));
                nameLayout.Children.Add(nameLabel);

                var starLabel = new Label
                {
                    Style = (Style)FindResource("menuIcon"),
                    TextColor = (Color)FindResource("amber500"),
                    VerticalOptions = LayoutOptions.Center
                };
                // The star's text comes from the IconFont converter with the parameter "Star". The
                // bound Name is only the value the converter receives.
                starLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: (IValueConverter)FindResource("IconFont"), converterParameter: "Star"));
                starLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowStarWithNameV10"));
                nameLayout.Children.Add(starLabel);

                // A fixed "R" marker shown beside the name, using the same restriction flag as the
                // red name label.
                var restrictionLabel = new Label
                {
                    Style = (Style)FindResource("majorLabel"),
                    Margin = new Thickness(10, 0, 0, 0),
                    Text = "R",
                    TextColor = Color.Red,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center
                };
                restrictionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRestrictionWithNameV10"));
                nameLayout.Children.Add(restrictionLabel);

                detailsLayout.Children.Add(nameLayout);

                var relationshipLabel = new Label
                {
                    Style = (Style)FindResource("minorLabel"),
                    VerticalOptions = LayoutOptions.Center
                };
                relationshipLabel.SetBinding(Label.TextProperty, new Binding("Relationship"));
                detailsLayout.Children.Add(relationshipLabel);

                grid.Children.Add(detailsLayout);

                var sequenceLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(sequenceLayout, 1);
                Grid.SetColumn(sequenceLayout, 1);

                var sequenceLabel = new Label
                {
                    Style = (Style)FindResource("minorLabel"),
                    Margin = new Thickness(0, 0, 10, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                sequenceLabel.SetBinding(Label.TextProperty, new Binding("EmergencyCallSequence"));
                // Visibility binds to IsV10Staff on vm, not on the contact, so every row shows or
                // hides its sequence number together.
                sequenceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsV10Staff", source: vm));
                sequenceLayout.Children.Add(sequenceLabel);

                var caretImage = new Image
                {
                    HeightRequest = 20,
                    Source = ImageSource.FromFile("rightcaret.png"),
                    VerticalOptions = LayoutOptions.Center
                };
                sequenceLayout.Children.Add(caretImage);

                grid.Children.Add(sequenceLayout);

                return grid;
            });
        }

        /// <summary>
        /// Looks a key up first in this page's Resources, then in the application's, so a key
        /// defined in both places resolves to the page's value. Returns null when neither holds the
        /// key.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
