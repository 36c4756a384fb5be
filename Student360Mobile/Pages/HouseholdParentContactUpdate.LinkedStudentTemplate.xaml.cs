/*
 * Builds the row template for a linked-student list: each row is a two-column grid with the
 * student's name, bound to StudentName, in the stretching left column and a caret image on the
 * right. The factory delegate builds a fresh set of views for every row.
 */
using Student360Mobile.Interfaces;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentContactUpdate : ContentPage
    {
        private DataTemplate CreateLinkStudentListItemTemplate()
        {
            // The lambda runs once per created cell, so no view instance is shared between rows.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                // The star column takes whatever width remains after the auto column sizes itself
                // to the caret.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var outerStack = new StackLayout
                {
                    Padding = new Thickness(5)
                };
                Grid.SetColumn(outerStack, 0);

                var innerStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

                var nameLabel = new Label
                {
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                object style;
                // The page's resources win. Application resources are consulted only if the page
                // lacks the key. If neither has it, the label keeps its default look.
                if (Resources.TryGetValue("minorLabel", out style)
                    || (Application.Current != null && Application.Current.Resources != null
                        && Application.Current.Resources.TryGetValue("minorLabel", out style)))
                {
                    // A non-Style resource under this key would make the cast throw.
                    nameLabel.Style = (Style)style;
                }
                // The binding resolves against each row's BindingContext, which is its list item.
                nameLabel.SetBinding(Label.TextProperty, new Binding("StudentName"));

                innerStack.Children.Add(nameLabel);
                outerStack.Children.Add(innerStack);
                grid.Children.Add(outerStack);

                var caretImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 30,
                    Source = ImageSource.FromFile("rightcaret.png")
                };
                Grid.SetColumn(caretImage, 1);
                grid.Children.Add(caretImage);

                // The grid is wrapped in a ViewCell so the template yields a cell, not a bare
                // view.
                return new ViewCell { View = grid };
            });
        }
    }
}
