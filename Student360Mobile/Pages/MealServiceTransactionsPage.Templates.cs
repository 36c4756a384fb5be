/*
 * Supplies the row template for the transaction list, creating a new ViewCell each time the
 * ListView asks for one.
 */
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class MealServiceTransactionsPage
    {
        /// <summary>
        /// parentValues is only stored here. root is the page whose Resources supply the
        /// converters, so it must be set before the ListView loads any row.
        /// </summary>
        private sealed class TransactionTemplateLoader
        {
            internal object[] parentValues;
            internal MealServiceTransactionsPage root;

            internal object LoadDataTemplate()
            {
                var style = (Style)Application.Current.Resources["smallListViewData"];
                // Creates a right-aligned amount label. Text goes through the named converter when
                // one is given, and TextColor always goes through NumberColor on the same path.
                Label NewLabel(string path, string converter = null)
                {
                    var label = new Label { Style = style, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
                    label.SetBinding(Label.TextProperty, new Binding(path, converter: converter == null ? null : (IValueConverter)root.Resources[converter]));
                    label.SetBinding(Label.TextColorProperty, new Binding(path, converter: (IValueConverter)root.Resources["NumberColor"]));
                    return label;
                }

                var grid = new Grid { Margin = new Thickness(5) };
                // These column widths match ListViewHeaderGrid, so each value sits under its
                // heading.
                foreach (var width in new[] { GridLength.Star, new GridLength(80), new GridLength(80), new GridLength(80), new GridLength(20) })
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });

                var date = new Label { Style = style };
                date.SetBinding(Label.TextProperty, new Binding("Date", stringFormat: "{0:MM/dd/yy}"));
                var day = new Label { Style = style };
                day.SetBinding(Label.TextProperty, new Binding("Date", converter: (IValueConverter)root.Resources["Weekday"]));
                grid.Children.Add(new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { date, day } }, 0, 0);
                grid.Children.Add(NewLabel("TotalPurchases"), 1, 0);
                grid.Children.Add(NewLabel("Deposits"), 2, 0);

                // The balance shows its absolute value. Beneath it, an overdrawn note is shown or
                // hidden by the HideIfOverdrawn chain. The whole stack takes its background from
                // BalanceBackgroundColor.
                var overdrawn = NewLabel("Balance", "NegativeIsOverdrawn");
                overdrawn.SetBinding(VisualElement.IsVisibleProperty, new Binding("Balance", converter: (IValueConverter)root.Resources["HideIfOverdrawn"]));
                var balance = new StackLayout { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Children = { NewLabel("Balance", "AbsoluteValue"), overdrawn } };
                balance.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Balance", converter: (IValueConverter)root.Resources["BalanceBackgroundColor"]));
                grid.Children.Add(balance, 3, 0);
                grid.Children.Add(new Image { HeightRequest = 20, Source = "rightcaret.png" }, 4, 0);

                // Each row ends with a 1-unit dark gray line, because the list's own separators
                // are turned off.
                return new ViewCell { View = new StackLayout { Spacing = 1, Children = { grid, new BoxView { HeightRequest = 1, Color = Color.DarkGray } } } };
            }
        }
    }
}
