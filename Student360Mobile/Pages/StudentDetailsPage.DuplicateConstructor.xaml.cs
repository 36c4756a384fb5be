/*
 * Parameterless constructor of the student details page. It loads the XAML, then gives the parents
 * list an item template built in code. Each row has a full-width separator, then name,
 * relationship and parent type stacked on the left, a caret image on the right, and a tap that
 * runs OnContactTapped from the Parents binding context. Styles and the V10 converter are read
 * directly through the page's Resources indexer rather than through FindResource.
 */
using Student360Mobile.CustomControls;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class StudentDetailsPage : ContentPage
    {
		public StudentDetailsPage()
        {

            // This must run first so that the XAML-declared ParentsList and the page resources
            // exist before the template uses them.
            InitializeComponent();

            ParentsList.ItemTemplate = new DataTemplate(() =>
            {
                Grid grid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    ColumnDefinitions =
                   {
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)  },
                       new ColumnDefinition { Width = GridLength.Auto }
                   },
                    RowDefinitions =
                   {
                       new RowDefinition { Height = GridLength.Auto },
                       new RowDefinition { Height = GridLength.Auto }
                   }
                };
                TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                // The command comes from the Parents element's binding context, and the parameter
                // is the row's item itself.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnContactTapped", source: Parents));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                BoxView separator = new BoxView { Style = (Style)Resources["separator"] };
                Grid.SetRow(separator, 0);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 2);
                grid.Children.Add(separator);

                StackLayout mainNameLayout = new StackLayout();
                Grid.SetRow(mainNameLayout, 1);
                Grid.SetColumn(mainNameLayout, 0);

                Label labelname = new Label { Style = (Style)Resources["majorLabel"] };
                labelname.SetBinding(Label.TextProperty, "Name");
                labelname.VerticalOptions = LayoutOptions.Center;

                Label labelRelation = new Label { Style = (Style)Resources["minorLabel"] };
                labelRelation.SetBinding(Label.TextProperty, "Relationship");
                labelRelation.VerticalOptions = LayoutOptions.Center;

                Label labelRelationshipType = new Label { Style = (Style)Resources["minorLabel"] };
                labelRelationshipType.SetBinding(Label.TextProperty, "ParentType");
                labelRelationshipType.VerticalOptions = LayoutOptions.Center;
                // The parent-type label's visibility is the V10 converter's result for ParentType,
                // while its text is ParentType as bound.
                labelRelationshipType.SetBinding(
                    VisualElement.IsVisibleProperty,
                    new Binding("ParentType", converter: (IValueConverter)Resources["V10"])
                );

                mainNameLayout.Children.Add(labelname);
                mainNameLayout.Children.Add(labelRelation);
                mainNameLayout.Children.Add(labelRelationshipType);
                grid.Children.Add(mainNameLayout);

                // The caret sits in row 1 of the Auto-width second column, so that column is as
                // wide as the 20-unit-high image needs.
                Image nextArrow = new Image { HeightRequest = 20, Source = "rightcaret.png", VerticalOptions = LayoutOptions.Center };
                Grid.SetRow(nextArrow, 1);
                Grid.SetColumn(nextArrow, 1);
                grid.Children.Add(nextArrow);

                return grid;
            });
        }
    }
}
