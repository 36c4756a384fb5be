/*
 * Constructor overload that takes a view model, makes it the page's binding context and gives the
 * Parents list an item template built in code. Each row is a two-row, two-column grid with a
 * full-width separator, a stack of name, relationship and parent-type labels, and a right-caret
 * image. A tap on a row runs OnContactTapped on the list's binding context with the row's item as
 * the parameter. Styles and the "V10" converter come from the application-wide resource
 * dictionary.
 */
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentDetailsPage : ContentPage
    {
        public StudentDetailsPage(StudentDetailsViewModel viewModel)
        {
            InitializeComponent();
            // The binding context is set before the template is assigned. The Parents list
            // inherits it unless its own BindingContext is set, and each row's command binding
            // resolves through that inherited context.
            BindingContext = viewModel;

            // Runs once per created row, so each row gets a fresh recognizer and fresh controls.
            Parents.ItemTemplate = new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnContactTapped", source: Parents));
                // "." binds the parameter to the row's own item, so the command receives the
                // tapped contact object.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var cellGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto}
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = GridLength.Auto},
                    },
                    GestureRecognizers =
                    {
                        tapGesture
                    }
                };

                // The lookup uses Application.Current.Resources, so the "separator", "majorLabel"
                // and "minorLabel" styles must be defined at application level. A missing key
                // throws when a row is built.
                var separator = new BoxView { Style = (Style)Application.Current.Resources["separator"] };
                Grid.SetRow(separator, 0);
                Grid.SetColumn(separator, 0);
                // Spanning both columns puts the line above the text column and the caret column.
                Grid.SetColumnSpan(separator, 2);
                cellGrid.Children.Add(separator);

                var textStack = new StackLayout();
                // Row 1, column 0 places the labels under the separator, in the star-width column
                // that takes the space the caret does not use.
                Grid.SetRow(textStack, 1);
                Grid.SetColumn(textStack, 0);

                var nameLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["majorLabel"],
                    VerticalOptions = LayoutOptions.Center,
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                textStack.Children.Add(nameLabel);

                var relationshipLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    VerticalOptions = LayoutOptions.Center,
                };
                relationshipLabel.SetBinding(Label.TextProperty, new Binding("Relationship"));
                textStack.Children.Add(relationshipLabel);

                var typeLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["minorLabel"],
                    VerticalOptions = LayoutOptions.Center,
                };
                typeLabel.SetBinding(Label.TextProperty, new Binding("ParentType"));
                // Visibility is bound to ParentType through the converter stored under "V10", so
                // the label's visibility follows that converter's output for each item.
                typeLabel.SetBinding(Label.IsVisibleProperty, new Binding("ParentType", converter: Application.Current.Resources["V10"] as IValueConverter));
                textStack.Children.Add(typeLabel);

                cellGrid.Children.Add(textStack);

                var arrow = new Image
                {
                    Source = "rightcaret.png",
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetRow(arrow, 1);
                Grid.SetColumn(arrow, 1);
                cellGrid.Children.Add(arrow);

                return cellGrid;
            });
        }
    }
}
